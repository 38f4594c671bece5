using UnityEngine;

// Set when the options change the aim sensitivity; on the options screen, it sends the new values to the server
// (change_sensitivity, which the login reads back) once, as the screen closes.
public class AimUpdater : MonoBehaviour
{
    public static bool valueChanged;

    private void OnDisable()
    {
        // Cleared before sending, so a visit with many changes sends one request.
        if (!valueChanged) return;
        valueChanged = false;
        SocketServer.Instance.ChangeSensitivity(SensitivityController.GetInGameSensitivity(), SensitivityZoomController.GetInGameSensitivity(), SAUser.tf_zoom, SAUser.ir_button);
    }
}
