/*
 * Holds everything saved about the player as public fields with starting values, so a new Player
 * is a fresh game and loading JSON overwrites what the save holds. A pad colour scheme is owned as
 * a string made of the pad id and scheme id. Buying adds one and equips it. EquipPadSkin copies
 * the equipped pair into the skin fields as a separate step.
 */
using System;
using System.Collections.Generic;

using Titan.Level;
using Titan.Match.PadColorScheme;

namespace Titan
{
    /// <summary>
    /// The saved player. Public fields, as the JSON save wants. Levels[0] is level 1. Pad 0 is
    /// owned and equipped from the start; pad 1, the magnetic pad, is sold for real money.
    /// </summary>
    [Serializable]
    public class Player
    {
        public bool             AudioMusicEnabled                   = true;
        public bool             AudioSFXEnabled                     = true;
        public bool             NotificationsEnabled                = true;

        public int              EquippedPadId                       = 0;
        public int              EquippedPadColorSchemeId            = 0;
        /// <summary>
        /// Each entry is padId + "_" + colorSchemeId, e.g. pad 1 with scheme 2 is "1_2".
        /// </summary>
        public List<string>     OwnedPadColorSchemes                = new List<string> { "0_0" };
        public int              PadSkinId                           = 0;
        public int              PadSkinColorSchemeId                = 0;

        public bool             StarterPack_IsOfferOver             = false;
        public bool             StarterPack_isOfferInProgress       = false;
        public DateTime         StarterPack_FirstShownDateTime;
        public DateTime         StarterPack_LastShownDateTime;
        public DateTime         StarterPack_boughtDateTime;

        public long             LastUpsaleOfferShownDateTime        = 0;
        public bool             IsPayingUser                        = false;

        public int              PrimaryCurrency                     = 0;
        public int              SecondaryCurrency                   = 0;
        public DateTime         UnlimitedLivesEndDateTime;

        public List<LevelData>  Levels                              = new List<LevelData>();

        public LevelData GetLevelData(int level)
        {
            // Level numbers start at 1, so level 3 reads Levels[2]. A level outside 1..Count gets
            // a fresh LevelData that is not stored, so changes to it are not saved.
            return level >= 1 && level <= Levels.Count ? Levels[level - 1] : new LevelData();
        }

        public void GetPadColorSchemeStatus(int padId, int colorSchemeId, out PadColorSchemeStatus status)
        {
            // Ownership is checked first: an owned pad 1 scheme is Owned, an unowned pad 1 scheme
            // is for sale, and any other unowned scheme is Locked.
            if (OwnedPadColorSchemes.Contains(padId + "_" + colorSchemeId))
                status = PadColorSchemeStatus.Owned;
            else if (padId == 1)
                status = PadColorSchemeStatus.ReadyToBuyUsingRealMoney;
            else
                status = PadColorSchemeStatus.Locked;
        }

        public void BuyPad(int padId, int colorSchemeId)
        {
            // Adds without looking for an existing entry, so buying the same scheme twice stores
            // its string twice.
            OwnedPadColorSchemes.Add(padId + "_" + colorSchemeId);
            EquipPad(padId, colorSchemeId);
        }

        public void EquipPad(int padId, int colorSchemeId)
        {
            // Does not check ownership, and the skin fields change only when EquipPadSkin is
            // called.
            EquippedPadId               = padId;
            EquippedPadColorSchemeId    = colorSchemeId;
        }

        /// <summary>
        /// Applies the equipped pad and scheme as the skin a match draws.
        /// </summary>
        public void EquipPadSkin()
        {
            PadSkinId                   = EquippedPadId;
            PadSkinColorSchemeId        = EquippedPadColorSchemeId;
        }
    }
}
