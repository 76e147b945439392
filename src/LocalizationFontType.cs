/*
 * Names the font kinds; LocalizationManager makes a font named after the member.
 */
namespace Titan.Localization
{
    public enum LocalizationFontType
    {
        Font_1
    }
}
