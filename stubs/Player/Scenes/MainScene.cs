// MainScene: the board (Game2dController), the shown gun's point (tagged "GunPoint") and the
// dialogs the board opens. The board's and the dialogs' parts are in the files beside this one.
using UnityEngine;

namespace Player
{
    public static partial class SceneTable
    {
        static void MainScene()
        {
            var gunPoint = Obj("GunPoint", tag: "GunPoint");
            Add<ShowGunController>(gunPoint);
            var canvas = Obj("Canvas");
            Add<Canvas>(canvas);
            var board = Obj("Game2d", canvas);
            Add<Game2dController>(board, c =>
            {
                c.ItemCount = 12;
                MainBoard(c, board);
                MainDialogs(c, board);
            });
        }

        /// <summary>The cells, the drop targets and the board's own prefabs.</summary>
        static partial void MainBoard(Game2dController c, GameObject board);

        /// <summary>The dialog prefabs the board opens.</summary>
        static partial void MainDialogs(Game2dController c, GameObject board);
    }
}
