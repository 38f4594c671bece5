/*
 * Animates a modal dialog in and out under a DialogCamera through a small state machine. Show
 * registers the dialog with the camera and sets state to show. Update then resets the damping
 * velocities and hides the dialog, and while showing grows it and fades its wall in until
 * SetShowed snaps everything to final values and raises OnDialogOpened at the end of the frame.
 * Hide goes through the hide and hiding states, fading or shrinking until a damped timer runs out
 * and Close notifies the camera. isVisible reports whether the wall's collider is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogBasic : MonoBehaviour 
{
    public enum States
    {
        idle,
        show,
        showing,
        hide,
        hiding
    }
    
    public event System.Action OnDialogOpened;

    public int priority = priorityNormal;

    public static int priorityNormal = 1;
    public static int priorityHigh = 100;
    public static int priorityCritical = 500;
    public static int priorityNicknameDialog = 300;
    public static int priorityAgreementDialog = 400;

    public States state = States.idle;
    public Transform dialog;
    public tk2dSlicedSprite dialogBorder;
    public tk2dSlicedSprite wall;
    public float speed = 3f;
    
    [SerializeField]
    private bool m_ScaleBackToScreen = true;
    protected DialogCamera dialogCamera;
    /// <summary>
    /// SmoothDamp velocity state: index 0 for wall alpha and index 2 for border alpha, while velo3
    /// serves the scale and velo4 the hide timer.
    /// </summary>
    private float[] velo = new float[3];
    private Vector3 velo3 = new Vector3();
    private Color wallShowColor;
    private Color dialogBorderShowColor;
    private float velo4 = 0f;
    /// <summary>
    /// Damped from 1 toward 0 while hiding; Close runs once it is 0.02 or below, and SetShowed
    /// resets it to 1.
    /// </summary>
    private float hide_time = 1f;
    private BoxCollider wallBoxCollider;

    public virtual void Start()
    {
        dialogCamera = GameObject.Find("DialogCamera").GetComponent<DialogCamera>();
        dialogCamera.TryAddDialog(gameObject);
        // The show colours are read from the inspector values before PrepareToShow makes the
        // sprites transparent, so this must come first.
        wallShowColor = wall.color;
        dialogBorderShowColor = dialogBorder.color;
        wallBoxCollider = wall.GetComponent<BoxCollider>();
        if (wallBoxCollider != null)
        {
            // Twice the screen extent plus 20 covers the whole screen with a margin; an xMax of
            // 512 gives a width of 1044.
            wallBoxCollider.size = new Vector3(dialogCamera.guicamera.ScreenExtents.xMax * 2f + 20f, dialogCamera.guicamera.ScreenExtents.yMax * 2f + 20f, 1f);
        }

        if (m_ScaleBackToScreen)
        {
            wall.dimensions = new Vector2(dialogCamera.guicamera.ScreenExtents.xMax * 2f + 20f, dialogCamera.guicamera.ScreenExtents.yMax * 2f + 20f);
        }
        PrepareToShow();
    }

    protected virtual void Update()
    {
        if (state == States.show)
        {
            // Velocities are zeroed so a new animation does not inherit motion left over from the
            // previous one.
            ResetVelos();
            PrepareToShow();
            state = States.showing;
        }

        if (state == States.showing)
        {
            // With more than 100 dialogs on the camera, the wall snaps to full alpha instead of
            // fading.
            if (dialogCamera.dialogs.Count > 100)
            wall.color = new Color(wall.color.r, wall.color.g, wall.color.b, wallShowColor.a);
            else
            wall.color = new Color(wall.color.r, wall.color.g, wall.color.b, Mathf.SmoothDamp(wall.color.a, wallShowColor.a, ref velo[0], speed * Time.deltaTime));
            
            dialog.localScale = Vector3.SmoothDamp(dialog.localScale, Vector3.one, ref velo3, speed * Time.deltaTime);

            // The border starts fading in only once the dialog has grown to 45% scale, with double
            // the smoothing time.
            if (dialog.localScale.x >= 0.45f)
                dialogBorder.color = new Color(dialogBorder.color.r, dialogBorder.color.g, dialogBorder.color.b, Mathf.SmoothDamp(dialogBorder.color.a, dialogBorderShowColor.a, ref velo[2], speed * 2f * Time.deltaTime));
            // SmoothDamp approaches 1 without reaching it exactly, so 0.98 ends the animation and
            // SetShowed snaps the final values.
            if (dialog.localScale.x >= 0.98f)
            {
                SetShowed();
                state = States.idle;
            }
        }

        if (state == States.hide)
        {
            ResetVelos();
            if (wallBoxCollider != null)
            {
                wallBoxCollider.enabled = true;
            }
            // Hiding starts from the fully shown values, even if the show animation was still
            // running.
            SetShowed();
            state = States.hiding;
        }

        if (state == States.hiding)
        {
            // With more than 100 dialogs the dialog shrinks smoothly and the wall is left as it
            // is; otherwise the dialog vanishes at once and the wall fades.
            if (dialogCamera.dialogs.Count > 100)
            {
                wall.color = new Color(wall.color.r, wall.color.g, wall.color.b, wall.color.a);
                dialog.localScale = Vector3.SmoothDamp(dialog.localScale, Vector3.zero, ref velo3, speed * Time.deltaTime);
            }
            else
            {
                wall.color = new Color(wall.color.r, wall.color.g, wall.color.b, Mathf.SmoothDamp(wall.color.a, 0f, ref velo[0], speed * Time.deltaTime));
                dialog.localScale = Vector3.zero;
            }
            dialogBorder.color = new Color(dialogBorder.color.r, dialogBorder.color.g, dialogBorder.color.b, Mathf.SmoothDamp(dialogBorder.color.a, 0f, ref velo[2], speed * 2f * Time.deltaTime));
            // The check comes before the timer update, so Close runs on the frame after hide_time
            // reaches 0.02.
            if (hide_time <= 0.02f)
            {
                Close();
                state = States.idle;
            }
            hide_time = Mathf.SmoothDamp(hide_time, 0f, ref velo4, speed / 2f * Time.deltaTime);
        }
    }

    public virtual void SetHided()
    {
        Close();
    }
    
    public virtual void Close()
    {
        if (wallBoxCollider != null)
        {
            wallBoxCollider.enabled = false;
        }
        // Wall and border return to transparent white, the same start state PrepareToShow uses
        // when there are 100 dialogs or fewer.
        wall.color = new Color(1f, 1f, 1f, 0f);
        dialogBorder.color = new Color(1f, 1f, 1f, 0f);
        dialog.localScale = Vector3.zero;
        dialogCamera.CloseDialog(gameObject);
    }
    
    public virtual void SetShowed()
    {
        tk2dUIManager.Instance.InputEnabled = true;
        wall.color = wallShowColor;
        dialogBorder.color = dialogBorderShowColor;
        dialog.localScale = Vector3.one;
        hide_time = 1f;
        // OnDialogOpened fires at the end of the frame, after the final scale and colours have
        // been set.
        StartCoroutine(WaitForInitDialog());
    }

    public void PrepareToShow()
    {
        if (wallBoxCollider != null)
        {
            wallBoxCollider.enabled = true;
        }

        if (dialogCamera.dialogs.Count > 100)
        {
            wall.color = wallShowColor;
            dialogBorder.color = dialogBorderShowColor;
        }
        else
        {
            wall.color = new Color(1f, 1f, 1f, 0f);
            dialogBorder.color = new Color(1f, 1f, 1f, 0f);
        }
        dialog.localScale = Vector3.zero;
    }

    public virtual void Show()
    {
		// The camera is looked up here too, so Show works even before Start has assigned it.
		dialogCamera = GameObject.Find("DialogCamera").GetComponent<DialogCamera>();
        dialogCamera.TryShowDialog(gameObject);
        state = States.show;
    }

    public virtual void Hide()
    {
        state = States.hide;
    }

    public bool isVisible()
    {
        // Without a wall collider the dialog never reports itself as visible.
        if (wallBoxCollider != null)
        {
            if (wallBoxCollider.enabled)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    private void ResetVelos()
    {
        for (int i = 0; i < velo.Length; i ++)
        {
            velo[i] = 0f;
        }
        velo3 = new Vector3(0f, 0f, 0f);
    }
    
    public void SetPositionForKeyboard(bool isOn)
    {
        if (isOn)
        {
            // Each call moves the dialog by half the screen's yMax, so on and off calls must
            // alternate to bring it back to its original height.
            dialog.localPosition = new Vector3(dialog.localPosition.x, dialog.localPosition.y + dialogCamera.guicamera.ScreenExtents.yMax / 2f, dialog.localPosition.z);
        }
        else
        {
            dialog.localPosition = new Vector3(dialog.localPosition.x, dialog.localPosition.y - dialogCamera.guicamera.ScreenExtents.yMax / 2f, dialog.localPosition.z);
        }
    }

    private IEnumerator WaitForInitDialog()
    {
        yield return new WaitForEndOfFrame();
        if (OnDialogOpened != null)
        {
            OnDialogOpened.Invoke();
        }
    }
}
