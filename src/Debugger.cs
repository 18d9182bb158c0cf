/*
 * Wraps Unity's Debug.Log and adds a helper that logs the names of all texture objects currently
 * loaded.
 */
using UnityEngine;

public class Debugger {

    public static void Print(object output) {
        Debug.Log(output);
    }

    public static void ListLoadedTextures() {
        // FindObjectsOfTypeAll also returns assets not placed in any scene. Numbering keeps the
        // array index, so skipped unnamed entries leave gaps.
        Object[] allTextures = Resources.FindObjectsOfTypeAll(typeof(Texture));
        string debugOut = string.Empty;
        for (int i = 0; i < allTextures.Length; i++) {
            if (allTextures[i].name == string.Empty) { continue; }
            debugOut += i.ToString() + ". " + allTextures[i].name + "\n";
            if (i == 500) {
                Print(debugOut);
                debugOut = string.Empty;
            }
        }
        Print(debugOut);
    }

}
