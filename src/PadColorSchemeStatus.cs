/*
 * The answer Player.GetPadColorSchemeStatus gives for one pad and colour scheme.
 */
namespace Titan.Match.PadColorScheme
{
    public enum PadColorSchemeStatus
    {
          Owned
        , ReadyToBuyUsingRealMoney
        , Locked
    }
}
