// MainScene's board: the grid of cells and their prefab, the drop targets a dragged gun is
// released on (the cells, Sell and the show area, each with a 2D collider), the quick-buy button,
// the air-drop button, the tutorial and the shop. Texts whose parent the scripts show and hide
// sit on panels of their own.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class SceneTable
    {
        static partial void MainBoard(Game2dController c, GameObject board)
        {
            // Twelve cells in rows of four, 120 apart, so a dropped gun overlaps one cell only.
            c.ContentOj = Obj("ContentOj", board);
            At(c.ContentOj, -180, 0);
            Add<GridLayoutGroup>(c.ContentOj, g =>
            {
                g.constraintCount = 4;
                g.spacing = new Vector2(20, 20);
            });
            c.PointPrefab = CellPrefab();

            c.SellButton = Add<Button>(Obj("SellButton", board, "Sell"));
            Add<BoxCollider2D>(c.SellButton.gameObject);
            At(c.SellButton.gameObject, 400, -600);

            var showArea = Obj("ShowArea", board, "ShowArea");
            At(showArea, 0, 500);
            Size(showArea, 400, 250);
            Add<RawImage>(showArea);
            Add<BoxCollider2D>(showArea);
            c.showAreaController = Add<ShowGunAreaController>(showArea, s =>
            {
                s.LevelText = Add<Text>(Obj("LevelText", Obj("LevelBg", showArea)));
                s.AddGoldText = Add<Text>(Hidden("AddGoldText", showArea));
            });

            var fastBuy = Obj("FastBuyButton", board);
            At(fastBuy, 0, -600);
            c.FastBuyButton = Add<Button>(fastBuy);
            Add<FastBuyButtonController>(fastBuy);

            // The scene binds these buttons' onClick to the board's public handlers.
            c.ExitButton = Add<Button>(Obj("ExitButton", board));
            c.ExitButton.onClick.AddListener(c.QuitGame);
            c.UnlockButton = Add<Button>(Obj("UnlockButton", board));
            c.UnlockButton.onClick.AddListener(c.UnlockItem);

            // The level the main levels unlock at shows on the lock panel, hidden once they are open.
            c.WorkshopLockGameObject = Obj("WorkshopLockGameObject", board);
            c.WorkshopLockText = Add<Text>(Obj("WorkshopLockText", c.WorkshopLockGameObject));

            // The remaining time of a speed-up shows on a panel that is hidden while none runs.
            c.SpeedUpTimeText = Add<Text>(Obj("SpeedUpTimeText", Obj("SpeedUpTime", board)));

            var airDrop = Obj("AirDrop", board);
            At(airDrop, -400, 300);
            c.airDropController = Add<AirDropController>(airDrop, a =>
            {
                a.GunCountText = Add<Text>(Obj("GunCountText", Obj("GunCount", airDrop)));
                a.AirDropDialog = DialogPrefab<AirDropDialogController>("AirDropDialog", d => d.CloseButton);
            });

            // The step overlays are prefabs, not children: each step's ChoseStepUI clears the children.
            c.Tutorial = Engine.Prefab("Tutorial");
            Add<TutorialController>(c.Tutorial, t =>
            {
                t.FistGameTutorial = Engine.Prefab("FistGameTutorial");
                t.CompoundGunTutorial = Engine.Prefab("CompoundGunTutorial");
                t.BuyGunTutorial = Engine.Prefab("BuyGunTutorial");
                t.SecondGameTutorial = Engine.Prefab("SecondGameTutorial");
                t.RecruitModelTutorial = Engine.Prefab("RecruitModelTutorial");
                t.OpenAirDropBox = Engine.Prefab("OpenAirDropBox");
                t.GetAirDropGun = Engine.Prefab("GetAirDropGun");
            });

            c.ShopPrefab = DialogPrefab<ShopController>("Shop", d => d.CloseButton, (d, shop) =>
            {
                // The weapon tab shows first; the perk tab is hidden until its button is clicked.
                d.WeaponList = Obj("WeaponList", shop);
                d.scrollRect = Add<ScrollRect>(d.WeaponList);
                d.Content = Obj("Content", d.WeaponList);
                Add<VerticalLayoutGroup>(d.Content);
                d.ItemPrefab = ShopItemPrefab();
                d.PrivilegeList = Obj("PrivilegeList", shop);
                d.PrivilegeContent = Obj("PrivilegeContent", d.PrivilegeList);
                Add<VerticalLayoutGroup>(d.PrivilegeContent);
                d.PrivilegeItemPrefab = Engine.Prefab("PrivilegeItem");
                Add<PrivilegeItemController>(d.PrivilegeItemPrefab);
                d.PrivilegeList.SetActive(false);
                d.RedPoint = Obj("RedPoint", shop);
                d.RedPoint.SetActive(false);
            });
        }

        /// <summary>A cell: empty at first, so its level panel, its "+gold" text and its effects are
        /// hidden; a dragged gun is a trigger that meets the cells' colliders.</summary>
        static GameObject CellPrefab()
        {
            var point = Engine.Prefab("Point");
            Add<BoxCollider2D>(point);
            Add<ItemController>(point, item =>
            {
                var levelBg = Obj("LevelBg", point);
                item.LevelText = Add<Text>(Obj("LevelText", levelBg));
                levelBg.SetActive(false);
                item.AddGoldText = Add<Text>(Obj("AddGoldText", point));
                item.AddGoldText.gameObject.SetActive(false);
                item.EffectGameObject = Hidden("EffectGameObject", point);
                item.CreatEffectGameObject = Hidden("CreatEffectGameObject", point);
                item.UpgradeEffectGameObject = Hidden("UpgradeEffectGameObject", point);

                var clone = Engine.Prefab("GunClone");
                Add<Image>(clone);
                Add<BoxCollider2D>(clone, b => b.isTrigger = true);
                Add<CloneGunController>(clone);
                item.GunClonePrefab = clone;

                item.BoxPrefab = Prefab("Box", typeof(FlyBoxController));
            });
            return point;
        }

        /// <summary>A shop row: the price icons, the lock, the discount badge and the free button
        /// show only when the row's Init turns them on.</summary>
        static GameObject ShopItemPrefab()
        {
            var row = Engine.Prefab("ShopItem");
            Add<ShopItemController>(row, item =>
            {
                item.GoldIcon = Hidden("GoldIcon", row);
                item.DiamondIcon = Hidden("DiamondIcon", row);
                item.LockIcon = Hidden("LockIcon", row);
                item.DepreciateBg = Hidden("DepreciateBg", row);
                item.DepreciateText = Add<Text>(Obj("DepreciateText", item.DepreciateBg));
                item.FreeGetButton = Add<Button>(Hidden("FreeGetButton", row));
            });
            return row;
        }

        static GameObject Hidden(string name, GameObject parent)
        {
            var go = Obj(name, parent);
            go.SetActive(false);
            return go;
        }
    }
}
