// MainScene's dialogs: each dialog prefab the board opens, with its controller, the inspector
// values and array lengths the controllers need, and the back key's part (BlackManager and a
// NomalBlackComponent on each dialog's close button).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class SceneTable
    {
        static partial void MainDialogs(Game2dController c, GameObject board)
        {
            c.SignInDialog = DialogPrefab<SignInController>("SignInDialog", d => d.CloseButton, (d, go) =>
            {
                d.item = Array<SignInItemCotroller>(go, "item", 7);
                d.SuccesDialog = Obj("SuccesDialog", go);
                d.SuccesText = Add<Text>(Obj("SuccesText", d.SuccesDialog));
                d.AgainGetButton = Add<Button>(Obj("AgainGetButton", d.SuccesDialog));
                d.SuccesCloseButton = Add<Button>(Obj("SuccesCloseButton", d.SuccesDialog));
                d.SuccesDialog.SetActive(false);
            });

            // The wheel has six slots, one for each of the turntable_items.
            c.DialDialog = DialogPrefab<DialDialogController>("DialDialog", d => d.CloseButton, (d, go) =>
            {
                d.ItemTextList = new List<Text>(Array<Text>(go, "ItemTextList", 6));
                d.DialTipsDialog = DialogPrefab<DialTipsDialog>("DialTipsDialog", t => t.CloseButton, (t, tips) =>
                {
                    t.DescTextList = new List<Text>(Array<Text>(tips, "DescTextList", 6));
                    t.RateTextList = new List<Text>(Array<Text>(tips, "RateTextList", 6));
                });
            });

            c.GetDiamondDialog = DialogPrefab<GetDiamondDialogController>("GetDiamondDialog", d => d.ClickButton, (d, go) =>
            {
                d.OverGetButton = Add<Button>(Obj("OverGetButton", go));
                d.OverGetButton.gameObject.SetActive(false);
                d.diamondItemControllers = new List<DiamondItemController>(Array<DiamondItemController>(go, "diamondItemControllers", 5));
                foreach (var item in d.diamondItemControllers)
                {
                    item.sprites = new[] { new Sprite(), new Sprite(), new Sprite() };
                    item.Select.SetActive(false);
                    item.GetTitle.SetActive(false);
                }
            });

            c.TaskDialog = DialogPrefab<TaskViewController>("TaskDialog", d => d.CloseButton, (d, go) =>
            {
                d.TaskItem = Engine.Prefab("TaskItem");
                Add<TaskItemController>(d.TaskItem, item =>
                {
                    item.CanGetButton = Add<Button>(Obj("CanGetButton", d.TaskItem));
                    item.CanGetButtonText = Add<Text>(Obj("CanGetButtonText", item.CanGetButton.gameObject));
                    item.GetButton = Add<Button>(Obj("GetButton", d.TaskItem));
                    item.GetButtonText = Add<Text>(Obj("GetButtonText", item.GetButton.gameObject));
                });
            });
            c.TaskCompeleteDialog = DialogPrefab<TaskCompeleteDialogController>("TaskCompeleteDialog", d => d.CloseButton);

            c.ThemeLevelDialog = DialogPrefab<ThemeLevelDialogController>("ThemeLevelDialog", d => d.BlackButton, (d, go) =>
            {
                // The theme pages are laid out in a row in the content of the paging scroll view.
                var scroll = Obj("uICenterOnChild", go);
                d.Content = Obj("Content", scroll);
                Add<HorizontalLayoutGroup>(d.Content);
                Add<ScrollRect>(scroll, s => s.content = (RectTransform)d.Content.transform);
                d.uICenterOnChild = Add<UICenterOnChild>(scroll);
                d.ItemGameObject = Engine.Prefab("ThemeLevelItem");
                Size(d.ItemGameObject, 600, 800);
                Add<ThemeLevelItemController>(d.ItemGameObject, item =>
                {
                    item.LockFrame = Obj("LockFrame", d.ItemGameObject);
                    item.LockFrame.SetActive(false);
                    item.LockIcon = Obj("LockIcon", d.ItemGameObject);
                    item.LockIcon.SetActive(false);
                });
                // The level texts sit on panels of their own, which the dialog hides and shows.
                d.LastLevelText = Add<Text>(Obj("LastLevelText", Obj("LastLevel", go)));
                d.NextLevelText = Add<Text>(Obj("NextLevelText", Obj("NextLevel", go)));
                d.Tips = Obj("Tips", go);
                d.TipsText = Add<Text>(Obj("TipsText", d.Tips));
                d.TomorrowButton = Add<Button>(Obj("TomorrowButton", go));
                d.TomorrowButton.gameObject.SetActive(false);
                d.ThemeRecommendDialog = DialogPrefab<ThemeRecommendDialogController>("ThemeRecommendDialog", null, (r, recommend) =>
                {
                    // The close button shows itself two seconds after the dialog opens.
                    r.CloseButton = Add<Button>(Obj("CloseButton", recommend));
                    r.CloseButton.gameObject.SetActive(false);
                });
                d.AddPowerDialog = DialogPrefab<ThemeAddPowerDialogController>("AddPowerDialog", p => p.CloseButton);
            });

            var novicesRewardDialog = DialogPrefab<NovicesRewardDialogController>("NovicesRewardDialog", d => d.CloseButton, (d, go) =>
            {
                d.NovicesRewardItem = Engine.Prefab("NovicesRewardItem");
                Add<NovicesRewardItemCotroller>(d.NovicesRewardItem, item =>
                {
                    item.CanNotGetButton = Add<Button>(Obj("CanNotGetButton", d.NovicesRewardItem));
                    item.CanNotGetText = Add<Text>(Obj("CanNotGetText", item.CanNotGetButton.gameObject));
                    item.UnlockLevleButton = Add<Button>(Obj("UnlockLevleButton", d.NovicesRewardItem));
                    item.UnlockLevleText = Add<Text>(Obj("UnlockLevleText", item.UnlockLevleButton.gameObject));
                    item.GetSkinDialog = DialogPrefab<GetSkinDialogController>("GetSkinDialog", null);
                });
            });
            c.NovicesRewardDialog = novicesRewardDialog;
            c.NovicesRewardTipDialog = DialogPrefab<NovicesRewardTipDialogController>("NovicesRewardTipDialog", null,
                (d, go) => d.NovicesRewardDialog = novicesRewardDialog);

            c.SettingDialog = DialogPrefab<SettingViewController>("SettingDialog", d => d.CloseBtn);
            c.NoticeDialog = DialogPrefab<NoticeViewController>("NoticeDialog", d => d.CloseBtn);
            c.HelpDialog = DialogPrefab<HelpDialogController>("HelpDialog", d => d.CloseButton);
            c.SkipDialog = DialogPrefab<SkipDialogController>("SkipDialog", d => d.CloseButton);
            c.SkipRewardDialog = DialogPrefab<SkipRewardDialogController>("SkipRewardDialog", d => d.CloseButton);
            c.ThemeTipsDialog = DialogPrefab<ThemeTipsDialogController>("ThemeTipsDialog", d => d.CloseButton);

            // The board's own dialogs (buying, merging, income); their inner values are the board's.
            c.ChangeGunDialog = DialogPrefab<ChangeGunDialogController>("ChangeGunDialog", d => d.CloseButton);
            c.GetGoldDialog = DialogPrefab<GetGoldDialogController>("GetGoldDialog", d => d.CloseText);
            c.UpdateGunDialog = DialogPrefab<UpdateGunDialogController>("UpdateGunDialog", d => d.CloseButton);
            // Closing the unlock dialog opens the second claim and, from gun level 8, the score range's tips.
            c.UnlockDialog = DialogPrefab<UnlockDialogController>("UnlockDialog", d => d.CloseButton, (d, go) =>
            {
                d.UnlockGetAgainDialog = DialogPrefab<UnlockGetAgainController>("UnlockGetAgainDialog", a => a.CloseButton);
                d.NewTrainTips = DialogPrefab<NewTrainTipsController>("NewTrainTips", t => t.CloseButton);
            });
            c.TipDialog = DialogPrefab<OfflineDialogController>("TipDialog", null);
            // The first speed-up's free button shows only before the first speed-up.
            c.SpeedUpDialog = DialogPrefab<SpeedUpDialogController>("SpeedUpDialog", d => d.CloseButton,
                (d, go) => d.FirstFreeGetButton = Add<Button>(Hidden("FirstFreeGetButton", go)));

            // The about page, shown over the board on the first start.
            var about = Obj("AboutWebView", board);
            Size(about, 1080, 1920);
            Add<WebViewController>(about);
            about.SetActive(false);
            c.AboutWebView = about;

            // The back key: with no dialog open it opens the exit dialog over the board.
            Add<BlackManager>(board.transform.parent.gameObject,
                b => b.ExitDialog = DialogPrefab<ExitDialogController>("ExitDialog", d => d.CanleButton));
        }

        /// <summary>A dialog prefab with its controller (configure sets inspector values before the
        /// rest get blanks) and the back key on the button back picks. The back key's handlers are a
        /// stack, popped when a dialog goes, so a dialog that closes or hides in the frame another
        /// opens over it keeps the stack in order only if one of the two holds no handler: the
        /// offline earnings (it hands over to the sign-in), the newcomer tip (to its list), the new
        /// skin (its list closes under it) and the gun recommendation (the theme picker hides under
        /// it) get none (back = null).</summary>
        static GameObject DialogPrefab<T>(string name, Func<T, Button> back, Action<T, GameObject> configure = null) where T : Component
        {
            var go = Engine.Prefab(name);
            T dialog = Add<T>(go, d => configure?.Invoke(d, go));
            if (back != null)
            {
                Add<NomalBlackComponent>(back(dialog).gameObject);
            }
            return go;
        }
    }
}
