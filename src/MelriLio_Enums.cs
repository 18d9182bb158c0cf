/*
 * Lists the product IDs, whose order must match the billing catalogue's item order, and the sound
 * slots, where COUNT means none and sizes the clip table.
 */
using UnityEngine;

public class MelriLio_Enums {

    public enum PRODUCT_ID
    {
        HEADSTARTS_10,
        HEADSTARTS_30,
        HEADSTARTS_100,
        HEADSTARTS_250
    }

    public enum SFX
    {
        BUTTON_PRESS,
        FLIP_TILE,
        LEVEL_COMPLETE,
        PURCHASE_SUCCESSFUL,
        OUT_OF_MOVES,
        UNDO_USED,
        HEADSTART_USED,
        COUNT
    };
}
