using UnityEngine;
using UnityEngine.UI;

namespace Cyvalin.PopUp
{
    /// <summary>
    /// Message panel: PopUpMessage shows it with its title, message and button texts, and the
    /// button hides it again.
    /// </summary>
    public class PopupView : MonoBehaviour
    {
        public static PopupView instance = null;

        [SerializeField] private GameObject panel;
        [SerializeField] private Text txtTitle;
        [SerializeField] private Text txtMessage;
        [SerializeField] private Text txtButton;

        private void Awake()
        {
            if (instance == null) instance = this;
        }

        public void PopUpMessage(string title, string message, string button)
        {
            txtTitle.text = title;
            txtMessage.text = message;
            txtButton.text = button;
            panel.SetActive(true);
        }

        public void BtnOk()
        {
            panel.SetActive(false);
        }
    }
}
