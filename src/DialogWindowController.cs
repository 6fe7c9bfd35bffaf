/*
 * A modal dialog that is set up through a chain of setters, each returning the same controller, so
 * a caller can set text, visible buttons and callbacks in one expression after creating the
 * window. For each button the dialog stores a method name and an optional argument, and the click
 * handler delivers them with Unity's SendMessage to one receiver GameObject. All event setters and
 * ShowActionButton write the same receiver field, so whichever of them runs last picks the object
 * that gets every callback. The close, confirm, positive and negative handlers destroy the dialog
 * after sending, while the action button handler leaves it open.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogWindowController : MonoBehaviour
{
    public Text infoText;
    public GameObject buttonClose, buttonOk;
    public GameObject buttonPositive, buttonNegative;

    public GameObject buttonAction;
    /// <summary>
    /// Callback name and optional argument for the extra action button, read only by
    /// OnActionButtonClick; ShowActionButton sets the name.
    /// </summary>
    string messageActionButton;
    object messageActionButtonParam;

    /// <summary>
    /// Single receiver shared by all five button callbacks; each Set...Event method and
    /// ShowActionButton overwrite it.
    /// </summary>
    GameObject messageReciever;
    /// <summary>
    /// Each name/argument pair below works the same way: a null name means the button sends
    /// nothing, and a null argument selects the SendMessage overload that takes no parameter.
    /// </summary>
    string message;
    object messageParam;
    string messageCancel;
    object messageCancelParam;
    string messagePositive;
    object messagePositiveParam;
    string messageNegative;
    object messageNegativeParam;

    /// <summary>
    /// Sends the cancel callback if one was registered, then destroys the dialog, even when no
    /// receiver is set. The two checks test the argument for null and non-null, so at most one
    /// SendMessage fires. DontRequireReceiver stops Unity from logging an error when the receiver
    /// has no method of that name.
    /// </summary>
    public void OnCloseClick()
    {
        SoundManager.instance.PlayClick0();

        if (messageReciever != null)
        {
            if (messageCancel != null && messageCancelParam == null)
            {
                messageReciever.SendMessage(messageCancel, SendMessageOptions.DontRequireReceiver);
            }
            if (messageCancel != null && messageCancelParam != null)
            {
                messageReciever.SendMessage(messageCancel, messageCancelParam, SendMessageOptions.DontRequireReceiver);
            }
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Replaces the body text and returns this, so more setters can follow in the same chain.
    /// </summary>
    public DialogWindowController SetText(string infoText)
    {
        this.infoText.text = infoText;

        // Resize the font of the translated string
        SwapFonts.SwapFontsOnSpecificComponent(this.infoText.gameObject, 1.0f, "");

        return this;
    }

    public DialogWindowController SetFontSize(int fontSize)
    {
        infoText.fontSize = fontSize;
        return this;
    }

    public DialogWindowController HideCloseButton()
    {
        buttonClose.SetActive(false);
        return this;
    }

    public DialogWindowController HideOkButton()
    {
        buttonOk.SetActive(false);
        return this;
    }

    public DialogWindowController ShowCloseButton()
    {
        buttonClose.SetActive(true);
        return this;
    }

    public DialogWindowController ShowOkButton()
    {
        buttonOk.SetActive(true);
        return this;
    }

    public DialogWindowController ShowDialogButtons()
    {
        buttonPositive.SetActive(true);
        buttonNegative.SetActive(true);
        return this;
    }

    public DialogWindowController HideDialogButtons()
    {
        buttonPositive.SetActive(false);
        buttonNegative.SetActive(false);
        return this;
    }

    /// <summary>
    /// Activates the extra button, writes the label into the first Text found under it, and stores
    /// its callback name. Because it also replaces the shared receiver, calling it after another
    /// event setter sends that setter's callbacks to this receiver as well.
    /// </summary>
    public DialogWindowController ShowActionButton(string label, GameObject messageReciever, string message)
    {
        buttonAction.SetActive(true);
        buttonAction.GetComponentInChildren<Text>().text = label;
        SwapFonts.SwapFontsOnSpecificComponent(buttonAction.transform.GetChild(0).gameObject, 1.0f, "");

        this.messageReciever = messageReciever;
        messageActionButton = message;
        return this;
    }

    /// <summary>
    /// Confirm/OK counterpart of OnCloseClick: it sends the main message, with its argument when
    /// one is set, and then destroys the dialog.
    /// </summary>
    public void OnConfirmClick()
    {
        SoundManager.instance.PlayClick0();

        if (messageReciever != null)
        {
            if (message != null && messageParam == null)
            {
                messageReciever.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
            if (message != null && messageParam != null)
            {
                messageReciever.SendMessage(message, messageParam, SendMessageOptions.DontRequireReceiver);
            }
        }

        Destroy(gameObject);
    }

    public void OnPositiveClick()
    {
        SoundManager.instance.PlayClick0();

        if (messageReciever != null)
        {
            if (messagePositive != null && messagePositiveParam == null)
            {
                messageReciever.SendMessage(messagePositive, SendMessageOptions.DontRequireReceiver);
            }
            if (messagePositive != null && messagePositiveParam != null)
            {
                messageReciever.SendMessage(messagePositive, messagePositiveParam, SendMessageOptions.DontRequireReceiver);
            }
        }

        Destroy(gameObject);
    }

    public void OnNegativeClick()
    {
        SoundManager.instance.PlayClick0();

        if (messageReciever != null)
        {
            if (messageNegative != null && messageNegativeParam == null)
            {
                messageReciever.SendMessage(messageNegative, SendMessageOptions.DontRequireReceiver);
            }
            if (messageNegative != null && messageNegativeParam != null)
            {
                messageReciever.SendMessage(messageNegative, messageNegativeParam, SendMessageOptions.DontRequireReceiver);
            }
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Sends the action callback but does not destroy the dialog, so the button can be pressed many
    /// times and the window stays open until another button closes it.
    /// </summary>
    public void OnActionButtonClick()
    {
        SoundManager.instance.PlayClick0();

        if (messageReciever != null)
        {
            if (messageActionButton != null && messageActionButtonParam == null)
            {
                messageReciever.SendMessage(messageActionButton, SendMessageOptions.DontRequireReceiver);
            }
            if (messageActionButton != null && messageActionButtonParam != null)
            {
                messageReciever.SendMessage(messageActionButton, messageActionButtonParam, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Registers the confirm callback. Call SetMessageEventParam as well to pass one argument. The
    /// two calls can come in either order, because both only store fields that are read at click
    /// time.
    /// </summary>
    public DialogWindowController SetMessageEvent(GameObject messageReciever, string message)
    {
        this.messageReciever = messageReciever;
        this.message = message;
        return this;
    }

    public DialogWindowController SetMessageEventParam(object messageParam)
    {
        this.messageParam = messageParam;
        return this;
    }

    public DialogWindowController SetMessageCancelEvent(GameObject messageReciever, string messageCancel)
    {
        this.messageReciever = messageReciever;
        this.messageCancel = messageCancel;
        return this;
    }

    public DialogWindowController SetMessageCancelEventParam(object messageParam)
    {
        messageCancelParam = messageParam;
        return this;
    }

    /// <summary>
    /// Besides storing the callback, runs the same font swap as SetText on the positive button's
    /// first child object.
    /// </summary>
    public DialogWindowController SetPositiveEvent(GameObject messageReciever, string messagePositive)
    {
        this.messageReciever = messageReciever;
        this.messagePositive = messagePositive;
        SwapFonts.SwapFontsOnSpecificComponent(buttonPositive.transform.GetChild(0).gameObject, 1.0f, "");
        return this;
    }

    public DialogWindowController SetMessagePositiveEventParam(object messageParam)
    {
        messagePositiveParam = messageParam;
        return this;
    }

    /// <summary>
    /// Mirror of SetPositiveEvent for the negative button, including the font swap on its first
    /// child.
    /// </summary>
    public DialogWindowController SetNegativeEvent(GameObject messageReciever, string messageNegative)
    {
        this.messageReciever = messageReciever;
        this.messageNegative = messageNegative;
        SwapFonts.SwapFontsOnSpecificComponent(buttonNegative.transform.GetChild(0).gameObject, 1.0f, "");
        return this;
    }

    public DialogWindowController SetMessageNegativeEventParam(object messageParam)
    {
        messageNegativeParam = messageParam;
        return this;
    }
}
