/*
 * Picks which troop a notable offers as a volunteer and how likely each volunteer slot is to
 * refill each day, replacing the game's default rules. GetBasicVolunteer sends gang leaders and
 * rural notables to their own helpers, handles artisans and merchants inline, and otherwise
 * returns the culture's basic troop. The daily chance falls with the slot index and rises for
 * factions holding few fiefs. The Cantons policy and a cavalry perk then raise it further.
 */
using System;
using System.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Localization;
using TaleWorlds.Library;
using TaleWorlds.ObjectSystem;
using Helpers;

namespace BanditMercVolunteers
{
    partial class NewVolunteerProductionModel : VolunteerProductionModel
    {
        /// <summary>
        /// When true, a failed object lookup is rethrown instead of falling back to the basic
        /// troop; the constructor sets it false.
        /// </summary>
        private bool debug;

        public override CharacterObject GetBasicVolunteer(Hero sellerHero)
        {
            float percentage = MBRandom.RandomFloat;

            CultureObject cultureHero = sellerHero.Culture;

            try
            {
                if (sellerHero.IsGangLeader)
                {
                    return GetGangVolunteer(sellerHero);
                }
                else if (sellerHero.IsRuralNotable || sellerHero.IsHeadman)
                {
                    return GetRuralVolunteer(sellerHero);
                }
                else if (sellerHero.IsArtisan || sellerHero.IsMerchant)
                {
                    // Artisans and merchants give the mercenary_1 troop about half the time and
                    // the culture's basic troop otherwise.
                    if (percentage <= 0.5)
                    {
                        return MBObjectManager.Instance.GetObject<CharacterObject>("mercenary_1");
                    }
                    return cultureHero.BasicTroop;
                }
            }
            catch (MBTypeNotRegisteredException ex)
            {
                // With debug off, the exception is swallowed and execution falls through to the
                // basic troop.
                if (debug){
                    throw ex;
                }
            }
            // Also reached by notables with none of the handled roles.
            return sellerHero.Culture.BasicTroop;
        }
        public CharacterObject GetRuralVolunteer(Hero sellerHero)
        {
            Settlement settlementHero = sellerHero.CurrentSettlement;

            CultureObject cultureHero = sellerHero.Culture;

            if (sellerHero.IsRuralNotable && settlementHero.IsVillage && settlementHero.Village.Bound.IsCastle)
            {
                //notables in castle villages offer elite militia as volunteers
                return cultureHero.EliteBasicTroop;
            }
            return cultureHero.BasicTroop;
        }
        public CharacterObject GetGangVolunteer(Hero sellerHero)
        {
            float percentage = MBRandom.RandomFloat;
            CultureObject cultureHero = sellerHero.Culture;
            float powerHero = sellerHero.Power;
            // Gang leaders with at least 150 power get a chance at a bandit troop chosen by
            // culture. The same roll is reused below, so a leader of an unmapped culture gets the
            // culture's basic troop.
            if (percentage <= 0.5 && powerHero >= 150)
            {
                if (cultureHero == MBObjectManager.Instance.GetObject<CultureObject>("aserai"))
                {
                    return MBObjectManager.Instance.GetObject<CultureObject>("desert_bandits").BasicTroop;
                }
                else if (cultureHero == MBObjectManager.Instance.GetObject<CultureObject>("battania"))
                {
                    // A second, independent roll splits evenly between the two bandit cultures.
                    if (MBRandom.RandomFloat <= 0.5)
                    {
                        return MBObjectManager.Instance.GetObject<CultureObject>("mountain_bandits").BasicTroop;
                    }
                    return MBObjectManager.Instance.GetObject<CultureObject>("forest_bandits").BasicTroop;
                }
                else if (cultureHero == MBObjectManager.Instance.GetObject<CultureObject>("empire"))
                {
                    if (MBRandom.RandomFloat <= 0.5)
                    {
                        return MBObjectManager.Instance.GetObject<CultureObject>("mountain_bandits").BasicTroop;
                    }
                    return MBObjectManager.Instance.GetObject<CultureObject>("forest_bandits").BasicTroop;
                }
                else if (cultureHero == MBObjectManager.Instance.GetObject<CultureObject>("khuzait"))
                {
                    return MBObjectManager.Instance.GetObject<CultureObject>("steppe_bandits").BasicTroop;
                }
                else if (cultureHero == MBObjectManager.Instance.GetObject<CultureObject>("sturgia"))
                {
                    return MBObjectManager.Instance.GetObject<CultureObject>("sea_raiders").BasicTroop;
                }
                else if (cultureHero == MBObjectManager.Instance.GetObject<CultureObject>("vlandia"))
                {
                    if (MBRandom.RandomFloat <= 0.5)
                    {
                        return MBObjectManager.Instance.GetObject<CultureObject>("mountain_bandits").BasicTroop;
                    }
                    return MBObjectManager.Instance.GetObject<CultureObject>("sea_raiders").BasicTroop;
                }
            }
            // Outside the bandit branch, the first roll splits evenly: at or below 0.5 gives the
            // culture's basic troop, above it gives gangster_1.
            if (percentage <= 0.5)
            {
                return cultureHero.BasicTroop;
            }
            return MBObjectManager.Instance.GetObject<CharacterObject>("gangster_1");
        }

        public override float GetDailyVolunteerProductionProbability(Hero hero, int index, Settlement settlement)
        {
            // Calculate fief percentage
            float basePercent = 0.7f;
            int fiefCount = 0;
            // Each town scores 1, 2 or 3 by prosperity (below 3000, below 6000, otherwise) plus
            // its villages; castles score only their villages. For example, a town at prosperity
            // 4500 with 3 villages adds 5.
            foreach (Town fief in hero.CurrentSettlement.MapFaction.Fiefs)
            {
                fiefCount += (fief.IsTown ? ((fief.Settlement.Prosperity < 3000.0 ? 1 : (fief.Settlement.Prosperity < 6000.0 ? 2 : 3)) + fief.Villages.Count()) : fief.Villages.Count());
            }
            // The bonus uses the squared share of 46 points. A score of 23 gives 0.25, so 0.2 ×
            // 0.75 = 0.15 is added and the base becomes 0.85. A score of 46 or more adds nothing.
            float factionMembersPercentage = fiefCount < 46 ? (fiefCount / 46.0f * (fiefCount / 46.0f)) : 1;
            basePercent += (!(hero.CurrentSettlement != null && factionMembersPercentage < 1) ? 0.0f : ((1 - factionMembersPercentage) * 0.20f));

            // Later slots refill less often. With a base of 0.85, slot 0 gets 0.75 × 0.85 = 0.6375
            // and slot 1 gets 0.75 × 0.7225 ≈ 0.54.
            float probability = 0.75f * MathF.Clamp(MathF.Pow(basePercent, (index + 1)), 0f, 1f);
            ExplainedNumber explainedNumber = new ExplainedNumber(probability, false, null);
            if (hero.Clan?.Kingdom != null && hero.Clan.Kingdom.ActivePolicies.Contains(DefaultPolicies.Cantons))
            {
                // Raises the result by 20%.
                explainedNumber.AddFactor(0.2f, null);
            }
            // The perk counts only if the slot already holds a mounted troop; for a village it is
            // checked on its trade-bound town.
            if (hero.VolunteerTypes[index] != null && hero.VolunteerTypes[index].IsMounted &&
                PerkHelper.GetPerkValueForTown(DefaultPerks.Riding.CavalryTactics, (settlement.IsTown ? settlement.Town : settlement.Village.TradeBound.Town)))
            {
                explainedNumber.AddFactor(DefaultPerks.Riding.CavalryTactics.PrimaryBonus * 0.01f, null);
            }
            return explainedNumber.ResultNumber;
        }

        public NewVolunteerProductionModel()
        {
            debug = false;
        }
    }
}
