/*
 * Passive view for a dialog box. Write-only properties push the icon sprite name, the header and
 * message text, and one shared text colour into their NGUI widgets. Three booleans show or hide
 * the accept, reject and verify buttons by activating or deactivating their GameObjects. Each
 * setter skips its widget when the reference is unassigned, so a dialog prefab may leave out any
 * of these parts.
 */
using UnityEngine;

namespace MiroLor.JalreRa
{
    public class ViewPanel_DialogBox : View_Panel<ViewPanel_DialogBox>
    {
        public UISprite spriteIcon;
        public UILabel labelHeader;
        public UILabel labelMessage;

        public UIButton buttonAccept;
        public UIButton buttonReject;
        public UIButton buttonVerify;

        public ViewPanel_DialogBox() : base()
        {
        }

        /// <summary>
        /// One colour is applied to both the header and message labels; the icon keeps its own
        /// colour.
        /// </summary>
        public Color32 mainColor
        {
            set
            {
                if (labelHeader)
                {
                    labelHeader.color = value;
                }
                if (labelMessage)
                {
                    labelMessage.color = value;
                }
            }
        }

        public string iconName
        {
            set
            {
                if (spriteIcon)
                {
                    spriteIcon.spriteName = value;
                }
            }
        }

        public string header
        {
            set
            {
                if (labelHeader)
                {
                    labelHeader.text = value;
                }
            }
        }

        public string message
        {
            set
            {
                if (labelMessage)
                {
                    labelMessage.text = value;
                }
            }
        }

        /// <summary>
        /// Toggles the button's whole GameObject, not its enabled state, so false hides the button
        /// entirely.
        /// </summary>
        public bool accept
        {
            set
            {
                if (buttonAccept)
                {
                    NGUITools.SetActiveSelf(buttonAccept.gameObject, value);
                }
            }
        }

        public bool reject
        {
            set
            {
                if (buttonReject)
                {
                    NGUITools.SetActiveSelf(buttonReject.gameObject, value);
                }
            }
        }

        public bool verify
        {
            set
            {
                if (buttonVerify)
                {
                    NGUITools.SetActiveSelf(buttonVerify.gameObject, value);
                }
            }
        }
    }
}
