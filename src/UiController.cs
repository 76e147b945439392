/*
 * Base of a screen's UI, exposing its currency display so billing can add gems to it.
 */
using UnityEngine;

namespace Titan.Ui
{
    public class UiController : MonoBehaviour
    {
        [SerializeField] private CurrencyContainerController    currencyContainerController;

        public CurrencyContainerController CurrencyContainerController => currencyContainerController;
    }
}
