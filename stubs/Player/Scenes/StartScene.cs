// The first scene: the game's start object and the canvas that stays over every scene.
using UnityEngine;

namespace Player
{
    public static partial class SceneTable
    {
        static void StartScene()
        {
            Add<Main>(Obj("Main"));
            var canvas = Obj("GloablCanvas");
            Add<Canvas>(canvas);
            Add<GloablCanvasManager>(canvas, c =>
            {
                c.TipsPrefab = Prefab("Tips");
                c.EarnDialog = Prefab("EarnDialog", typeof(EarnDialogController));
            });
        }
    }
}
