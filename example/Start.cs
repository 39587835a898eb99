// The start here: plays the part of the game, which does not run here.
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.ObjectSystem;

// Runs a built module's volunteer model for one notable given on the command line, then prints the
// results. World resets the object manager, so it must run before the culture lookup below. Load
// then returns the one model the module registered. The hero is placed by occupation, and a
// hundred simulated days fill its six volunteer slots.
var world = Start.World();
var hero = new Hero();
// The length check short-circuits before args is indexed, and the culture is looked up last; an
// unknown culture id gives null and ends at the usage message.
if (args.Length < 3 || !Enum.TryParse(args[0], out hero.Occupation) || !float.TryParse(args[2], out hero.Power)
    || (hero.Culture = MBObjectManager.Instance.GetObject<CultureObject>(args[1])) == null)
{
    Console.WriteLine("usage: example <Occupation> <culture> <power> [castle]");
    return;
}
var model = Start.Load();
// World is ordered town, castle, two villages of the town, then the castle's village. So town
// notables sit at 0, and rural notables and headmen sit at 2, or at 4 when any argument is
// "castle".
hero.CurrentSettlement = world[!hero.IsRuralNotable && !hero.IsHeadman ? 0 : args.Contains("castle") ? 4 : 2];
float Chance(int slot) => model.GetDailyVolunteerProductionProbability(hero, slot, hero.CurrentSettlement);
// The campaign's daily update: an empty slot fills with the model's daily chance for it.
for (int day = 0; day < 100; day++)
    for (int i = 0; i < 6; i++)
        if (MBRandom.RandomFloat < Chance(i) && hero.VolunteerTypes[i] == null)
            hero.VolunteerTypes[i] = model.GetBasicVolunteer(hero);
for (int i = 0; i < 6; i++)
    Console.WriteLine($"slot {i}: daily chance {Chance(i):0.000}, volunteer {hero.VolunteerTypes[i]?.StringId ?? "none"}");

public static class Start
{
    // Starts the object manager; builds a kingdom's town, castle, two villages of the town and one of the castle.
    public static Settlement[] World()
    {
        // Init replaces the static Instance, dropping every object registered before.
        var objects = MBObjectManager.Init();
        CharacterObject Troop(string id) => objects.RegisterObject(new CharacterObject { StringId = id });
        Troop("mercenary_1");
        Troop("gangster_1");
        foreach (var id in "aserai battania empire khuzait sturgia vlandia desert_bandits forest_bandits mountain_bandits sea_raiders steppe_bandits".Split(' '))
            objects.RegisterObject(new CultureObject { StringId = id, BasicTroop = Troop(id + "_recruit"), EliteBasicTroop = Troop(id + "_elite") });
        var kingdom = new Kingdom { Fiefs = { new Town { IsTown = true }, new Town() } };
        // Each fief and its settlement point at each other, with the kingdom as map faction, so
        // world[0] is the town and world[1] the castle.
        var world = kingdom.Fiefs.Select(fief => fief.Settlement = new Settlement { MapFaction = kingdom, Prosperity = 4000, Town = fief }).ToList();
        foreach (var bound in new[] { world[0], world[0], world[1] })
        {
            var village = new Village { Bound = bound, TradeBound = world[0] };
            bound.Town.Villages.Add(village);
            // Village settlements follow the two fiefs at 2, 3 and 4 and have no Town, so their
            // prosperity stays 0.
            world.Add(new Settlement { MapFaction = kingdom, Village = village });
        }
        return world.ToArray();
    }

    // Reads SubModule.xml and starts its SubModule as the game does.
    public static VolunteerProductionModel Load()
    {
        var folder = AppContext.BaseDirectory;
        var subModule = XDocument.Load(folder + "SubModule.xml").Descendants("SubModule").Single();
        string Value(string name) => subModule.Element(name).Attribute("value").Value;
        var starter = new BasicGameStarter();
        var type = Assembly.LoadFrom(folder + Value("DLLName")).GetType(Value("SubModuleClassType"));
        // OnGameStart is not public, so it is found with NonPublic binding and invoked on a new
        // instance.
        type.GetMethod("OnGameStart", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Activator.CreateInstance(type), new object[] { new Game(), starter });
        // Single throws unless the submodule added exactly one model.
        return (VolunteerProductionModel)starter.Models.Single();
    }
}
