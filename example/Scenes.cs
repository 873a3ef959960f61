// The three scenes of the build settings: 0 the menu, 1 the battle, 2 the tutorial battle.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Host.RegisterScene(0, MenuScene.Build);
        Host.RegisterScene(1, () => BattleScene.Build(false));
        Host.RegisterScene(2, () => BattleScene.Build(true));
    }
}
