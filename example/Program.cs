using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the host's part. Builds the battle scene in code, runs the engine loop and prints what the
/// screen shows.
///   dotnet run --project example -- 普通僵尸 普通僵尸 vs 豌豆射手 [--seconds 30] [--seed 1]
/// A unit name may carry a count: 普通僵尸*3.
///   dotnet run --project example -- --scene 摆阵|守家|战斗 [units vs units] [--seed 1] &lt; commands
/// builds the named scene and plays it by the commands typed on standard input (see Player).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        float seconds = 30;
        int seed = 1;
        string scene = null;
        var sides = new List<List<string>> { new List<string>() };
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seconds") seconds = float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture);
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else if (args[i] == "--scene") scene = args[++i];
            else if (args[i] == "vs") sides.Add(new List<string>());
            else
            {
                string[] parts = args[i].Split('*');
                int count = parts.Length > 1 ? int.Parse(parts[1]) : 1;
                if (!Prefabs.Has(parts[0])) { Console.Error.WriteLine("unknown unit: " + parts[0]); return 2; }
                sides[^1].AddRange(Enumerable.Repeat(parts[0], count));
            }
        }
        if (scene == null ? sides.Count != 2 || sides[0].Count == 0 || sides[1].Count == 0 : sides.Count != 1 && sides.Count != 2)
        {
            Console.Error.WriteLine("usage: <side-1 units> vs <side-2 units> [--seconds N] [--seed N]");
            Console.Error.WriteLine("       --scene 摆阵|守家|战斗 [<side-1 units> vs <side-2 units>] [--seed N] < commands");
            return 2;
        }

        var show = new Show(Console.WriteLine);
        if (scene != null)
        {
            Scenes.Load(scene, seed, sides.Count == 2 ? sides[0] : null, sides.Count == 2 ? sides[1] : null);
            var player = new Player(show);
            player.Pass(Engine.FrameDeltaTime);
            show.Screen();
            for (string line; !Engine.QuitRequested && (line = Console.ReadLine()) != null;)
            {
                Console.WriteLine("> " + line);
                if (!player.Do(line)) Console.WriteLine("  commands: wait [N] | press 开始战斗|初始化|退出游戏 | press 加载场景 NAME | axis Horizontal|Vertical V | mouse X Y | hold | release | screen");
            }
            show.End(show.Known.ToList());
            return 0;
        }
        List<GameObject> units = Scenes.Battle(sides[0], sides[1], seed);
        foreach (GameObject unit in units)
            Console.WriteLine($"{show.Label(unit.GetComponent<Data_单位主属性Dw>())} on side {unit.GetComponent<Data_单位主属性Dw>().阵营} at {unit.transform.position}");
        for (float t = 0; t < seconds && !Engine.QuitRequested; t += Engine.FrameDeltaTime)
        {
            Engine.Step();
            show.Frame();
        }
        show.End(show.Known.ToList());
        return 0;
    }
}
