using System;
using UnityEngine;
using Xunit;

/// <summary>What the tests share: stepping the engine until something happens, and reading a unit's data.</summary>
public static class TestRun
{
    public static Data_单位主属性Dw Dw(GameObject unit) => unit.GetComponent<Data_单位主属性Dw>();

    public static float Lost(Data_单位主属性Dw unit) => unit.生命值_上限 - unit.生命值;

    /// <summary>Steps the engine until the condition holds or the time is up.</summary>
    public static bool Until(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds; t += Engine.FrameDeltaTime)
        {
            Engine.Step();
            if (done()) return true;
        }
        return false;
    }

    /// <summary>The run logged no error, exception or warning.</summary>
    public static void NoErrors() => Assert.Empty(Engine.Logs);
}
