// Stand-in for Mount & Blade II: Bannerlord, which does not run here: only what the module and the example call.
using System;
using System.Collections.Generic;
using System.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Localization;
using TaleWorlds.ObjectSystem;

namespace TaleWorlds.MountAndBlade
{
    public abstract class MBSubModuleBase { protected internal virtual void OnGameStart(Game game, IGameStarter gameStarterObject) { } }
}

namespace TaleWorlds.Core
{
    public class Game { }
    public abstract class GameModel { }
    public interface IGameStarter { void AddModel(GameModel model); }
    public class BasicGameStarter : IGameStarter
    {
        public List<GameModel> Models = new List<GameModel>();
        public void AddModel(GameModel model) => Models.Add(model);
    }
    public static class MBRandom
    {
        static readonly Random random = new Random();
        public static float RandomFloat => (float)random.NextDouble();
    }
}

namespace TaleWorlds.Library
{
    public static class MathF
    {
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Pow(float x, float y) => (float)Math.Pow(x, y);
    }
}

namespace TaleWorlds.Localization { public class TextObject { } }

namespace TaleWorlds.ObjectSystem
{
    public class MBObjectBase { public string StringId; }
    public class MBTypeNotRegisteredException : Exception { }

    public class MBObjectManager
    {
        readonly List<MBObjectBase> objects = new List<MBObjectBase>();
        public static MBObjectManager Instance;
        public static MBObjectManager Init() => Instance = new MBObjectManager();
        public T RegisterObject<T>(T obj) where T : MBObjectBase { objects.Add(obj); return obj; }
        public T GetObject<T>(string objectName) where T : MBObjectBase =>
            objects.OfType<T>().Any() ? objects.OfType<T>().FirstOrDefault(obj => obj.StringId == objectName) : throw new MBTypeNotRegisteredException();
    }
}

namespace TaleWorlds.CampaignSystem
{
    public abstract class VolunteerProductionModel : GameModel
    {
        public abstract CharacterObject GetBasicVolunteer(Hero sellerHero);
        public abstract float GetDailyVolunteerProductionProbability(Hero hero, int index, Settlement settlement);
    }

    public class CharacterObject : MBObjectBase { public bool IsMounted; }
    public class CultureObject : MBObjectBase { public CharacterObject BasicTroop, EliteBasicTroop; }
    public enum Occupation { GangLeader, Artisan, Merchant, RuralNotable, Headman, Preacher }

    public class Hero
    {
        public Occupation Occupation;
        public CultureObject Culture;
        public float Power;
        public Settlement CurrentSettlement;
        public Clan Clan;
        public readonly CharacterObject[] VolunteerTypes = new CharacterObject[6];
        public List<PerkObject> Perks = new List<PerkObject>();
        public bool IsGangLeader => Occupation == Occupation.GangLeader;
        public bool IsRuralNotable => Occupation == Occupation.RuralNotable;
        public bool IsHeadman => Occupation == Occupation.Headman;
        public bool IsArtisan => Occupation == Occupation.Artisan;
        public bool IsMerchant => Occupation == Occupation.Merchant;
    }

    public class Settlement
    {
        public Town Town;
        public Village Village;
        public IFaction MapFaction;
        public float Prosperity;
        public bool IsTown => Town?.IsTown == true;
        public bool IsCastle => Town?.IsTown == false;
        public bool IsVillage => Village != null;
    }

    public class Town
    {
        public bool IsTown;
        public Settlement Settlement;
        public Hero Governor;
        public List<Village> Villages = new List<Village>();
    }

    public class Village { public Settlement Bound, TradeBound; }
    public interface IFaction { List<Town> Fiefs { get; } }

    public class Kingdom : IFaction
    {
        public List<Town> Fiefs { get; } = new List<Town>();
        public List<PolicyObject> ActivePolicies = new List<PolicyObject>();
    }

    public class Clan { public Kingdom Kingdom; }
    public class PolicyObject { }
    public static class DefaultPolicies { public static readonly PolicyObject Cantons = new PolicyObject(); }
    public class PerkObject { public float PrimaryBonus; }
    public static class DefaultPerks { public static class Riding { public static readonly PerkObject CavalryTactics = new PerkObject { PrimaryBonus = 30 }; } }

    public struct ExplainedNumber
    {
        float baseNumber, factors;
        /// <summary>
        /// The two description arguments are ignored here, and AddFactor drops its text, whereas
        /// the game's ExplainedNumber records descriptions for its explanation when
        /// includeDescriptions is true.
        /// </summary>
        public ExplainedNumber(float baseNumber, bool includeDescriptions, TextObject baseLineText) : this() => this.baseNumber = baseNumber;
        public float ResultNumber => baseNumber * (1 + factors);
        public void AddFactor(float value, TextObject description) => factors += value;
    }
}

namespace Helpers
{
    public static class PerkHelper { public static bool GetPerkValueForTown(PerkObject perk, Town town) => town.Governor?.Perks.Contains(perk) == true; }
}
