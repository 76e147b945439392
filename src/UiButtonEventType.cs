/*
 * Event kinds a UiButton can bind data to; only clicks are handled.
 */
namespace Titan.Ui
{
    public enum UiButtonEventType
    {
        OnPointerClick
    }
}
