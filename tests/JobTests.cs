/*
 * Checks the loaded model against the example world: which troops a notable can offer by
 * occupation, culture, power and place, and how the daily chance moves with kingdom size, policy
 * and perk. xUnit makes a new instance per test, so each test gets a fresh world, manager and
 * model.
 */
using System.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.ObjectSystem;
using Xunit;
using static TaleWorlds.CampaignSystem.Occupation;

public class JobTests
{
    readonly Settlement[] world = Start.World();
    readonly VolunteerProductionModel model = Start.Load();

    Hero Notable(Occupation occupation, string culture, float power = 50, int at = 0) =>
        new Hero { Occupation = occupation, Culture = MBObjectManager.Instance.GetObject<CultureObject>(culture), Power = power, CurrentSettlement = world[at] };

    /// <summary>
    /// Draws 200 volunteers and keeps the distinct sorted ids, so the string is the set the model
    /// can give rather than one random pick.
    /// </summary>
    string Volunteers(Hero hero) => string.Join(" ", Enumerable.Range(0, 200).Select(_ => model.GetBasicVolunteer(hero).StringId).Distinct().OrderBy(id => id));

    float Chance(Hero hero, int index = 0) => model.GetDailyVolunteerProductionProbability(hero, index, hero.CurrentSettlement);

    [Fact]
    public void LoadAddsTheModel() => Assert.Equal("NewVolunteerProductionModel", model.GetType().Name);

    [Fact]
    public void NotablesOfferVolunteersByOccupation()
    {
        Assert.Equal("gangster_1 steppe_bandits_recruit", Volunteers(Notable(GangLeader, "khuzait", 150)));
        Assert.Equal("forest_bandits_recruit gangster_1 mountain_bandits_recruit", Volunteers(Notable(GangLeader, "battania", 200)));
        // Power 149 instead of 150 is expected to swap the bandit troop for the culture's recruit.
        Assert.Equal("gangster_1 khuzait_recruit", Volunteers(Notable(GangLeader, "khuzait", 149)));
        Assert.Equal("vlandia_elite", Volunteers(Notable(RuralNotable, "vlandia", at: 4)));
        Assert.Equal("vlandia_recruit", Volunteers(Notable(Headman, "vlandia", at: 4)));
        Assert.Equal("vlandia_recruit", Volunteers(Notable(RuralNotable, "vlandia", at: 2)));
        Assert.Equal("aserai_recruit mercenary_1", Volunteers(Notable(Merchant, "aserai")));
    }

    [Fact]
    public void UnregisteredTypeGivesTheBasicTroop()
    {
        var hero = Notable(GangLeader, "empire", 200);
        // Init leaves the new manager empty, so any GetObject the model makes throws; the model is
        // expected to fall back to the culture's basic troop.
        MBObjectManager.Init();
        Assert.Equal("empire_recruit", Volunteers(hero));
    }

    [Fact]
    public void DailyChanceByFactionSizePolicyAndPerk()
    {
        var hero = Notable(RuralNotable, "empire", at: 4);
        // The kingdom counts 5: the town 2 by prosperity, 3 villages.
        Assert.Equal(0.75f * (0.7f + (1 - 5 / 46f * (5 / 46f)) * 0.2f), Chance(hero), 4);
        // The 41 null entries only raise the count to 46, where the size term is zero, leaving
        // 0.75 × 0.7 = 0.525.
        world[0].Town.Villages.AddRange(new Village[41]);
        Assert.Equal(0.525f, Chance(hero), 4);
        Assert.Equal(0.3675f, Chance(hero, 1), 4);
        hero.Clan = new Clan { Kingdom = (Kingdom)world[0].MapFaction };
        hero.Clan.Kingdom.ActivePolicies.Add(DefaultPolicies.Cantons);
        Assert.Equal(0.525f * 1.2f, Chance(hero), 4);
        hero.VolunteerTypes[0] = new CharacterObject { IsMounted = true };
        world[0].Town.Governor = new Hero { Perks = { DefaultPerks.Riding.CavalryTactics } };
        // The stub sums factors, so Cantons' 0.2 and the perk's 0.3 give 1 + 0.2 + 0.3 = 1.5.
        Assert.Equal(0.525f * 1.5f, Chance(hero), 4);
    }
}
