/*
 * Rate calls the device action and the game controller, then closes.
 */
using UnityEngine;

public class RateTheApp_Panel : BasePanel {

    public void Rate() {
        DeviceSpecificActions.RateApp();
        GameController.Instance.DontAskForRates();
        BringOut();
    }
}
