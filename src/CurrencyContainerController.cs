/*
 * Adds an amount to one of the current player's two currencies and writes the new total into the
 * matching text; saving is left to callers such as the billing code, which saves after granting
 * gems.
 */
using UnityEngine;
using UnityEngine.UI;

using Titan.Managers;

namespace Titan.Ui
{
    public class CurrencyContainerController : MonoBehaviour
    {
        [SerializeField] private Text               txt_primaryCurrency;
        [SerializeField] private Text               txt_secondaryCurrency;
        [SerializeField] private EnergyController   energyController;

        public EnergyController EnergyController => energyController;

        public void AddAnimatedPrimaryCurrency(int amount)
        {
            Player player               = PlayerManager.Instance.CurrentPlayer;
            // A negative amount subtracts; nothing here keeps the balance at or above zero.
            player.PrimaryCurrency      += amount;
            txt_primaryCurrency.text    = player.PrimaryCurrency.ToString();
        }

        public void AddAnimatedSecondaryCurrency(int amount)
        {
            Player player               = PlayerManager.Instance.CurrentPlayer;
            player.SecondaryCurrency    += amount;
            txt_secondaryCurrency.text  = player.SecondaryCurrency.ToString();
        }
    }
}
