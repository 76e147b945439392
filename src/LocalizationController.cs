/*
 * Keeps a static list of every controller so the language manager can redraw them all after a
 * switch. Setting the key draws its text at once. RefreshAll skips controllers whose key was never
 * set.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Titan.Localization
{
    /// <summary>
    /// Shows its key's text in the current language, again whenever the language changes.
    /// </summary>
    public class LocalizationController : MonoBehaviour
    {
        /// <summary>
        /// Entries are added in Awake and never removed here, so the list holds every controller
        /// created.
        /// </summary>
        private static readonly List<LocalizationController> live = new List<LocalizationController>();

        [SerializeField] private Text   text;
        private string                  localizationKey;

        public string LocalizationKey
        {
            get { return localizationKey; }
            set { localizationKey = value; Refresh(); }
        }

        private void Awake()
        {
            live.Add(this);
        }

        public static void RefreshAll()
        {
            foreach (LocalizationController controller in live)
                if (controller.localizationKey != null)
                    controller.Refresh();
        }

        private void Refresh()
        {
            // Looks the key up in the current language each time, so a redraw after a switch picks
            // up the new language.
            text.text = LocalizationManager.Get(localizationKey);
        }
    }
}
