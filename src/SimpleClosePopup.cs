/*
 * A popup whose three buttons each destroy the popup object and then run their matching callback
 * if one is assigned. Unity defers Destroy to the end of the frame, so the callback still runs.
 */
using System;
using UnityEngine;

public class SimpleClosePopup : MonoBehaviour
{
    public Action YesButtonHandler;
    public Action NoButtonHandler;
    public Action OkButtonHandler;

    public void NoButtonClicked()
    {
        Destroy(gameObject);
        if (NoButtonHandler != null)
        {
            NoButtonHandler();
        }
    }

    public void YesButtonClicked()
    {
        Destroy(gameObject);
        if (YesButtonHandler != null)
        {
            YesButtonHandler();
        }
    }

    public void OKButtonClicked()
    {
        Destroy(gameObject);
        if (OkButtonHandler != null)
        {
            OkButtonHandler();
        }
    }
}
