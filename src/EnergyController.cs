using System;

using UnityEngine;

using Titan.Managers;

namespace Titan.Ui
{
    public class EnergyController : MonoBehaviour
    {
        /// <summary>
        /// Extends from now, or from the current end when that is later.
        /// </summary>
        public void AddUnlimitedLivesFor2Hours()
        {
            Player   player                 = PlayerManager.Instance.CurrentPlayer;
            DateTime from                   = player.UnlimitedLivesEndDateTime > DateTime.Now ? player.UnlimitedLivesEndDateTime : DateTime.Now;
            player.UnlimitedLivesEndDateTime = from.AddHours(2);
        }
    }
}
