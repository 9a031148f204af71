// The shooting scenes: the main levels (WorkshopScene), the theme levels (FruitshopScene,
// DrinkshopScene), the shooting range (TrainningScene) and the score range (NewTrainningScene).
// Each holds the player character (its eye camera and weapon mount), the scene's controller, the
// target area and the HUD (fire, reload and pause, labels, results dialog). The weapons
// (Weapon/<name>) and targets (Target/<name>) the scripts load are registered with the scene.
using System.Linq;
using SolsaNor;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static partial class SceneTable
    {
        static partial void ShootingScenes()
        {
            Engine.Scenes["WorkshopScene"] = () => LevelScene<WorkshopSceneController, WorkshopGameUIController>(WorkshopResults(), "Box1", "Box2", "Box3");
            Engine.Scenes["FruitshopScene"] = () => LevelScene<FruitshopSceneController, FruitshopGameUIController>(ThemeResults(), "Fruit1", "Fruit2");
            Engine.Scenes["DrinkshopScene"] = () => LevelScene<DrinkshopSceneController, DrinkshopGameUIController>(ThemeResults(), "Drink1", "Drink2");
            Engine.Scenes["TrainningScene"] = () => RangeScene(Prefab("TargetSettlementDialog", typeof(TargetSettlementController)), c => { });
            Engine.Scenes["NewTrainningScene"] = () => RangeScene(ScoreResults(), c =>
            {
                c.NormalTargetList = new[] { "NewTargetFar", "NewTargetClose" };
                c.DiamonTargetWeight = 0;
                c.EmptyTargetWeight = 0;
            });
        }

        /// <summary>A level: boxes ride the conveyor across the target area, 6 m ahead of the eye.</summary>
        static void LevelScene<TScene, TUI>(GameObject results, params string[] boxes)
            where TScene : LevelBaseSceneController where TUI : LevelBaseUIController
        {
            RegisterWeapons();
            // Unity's Resources class has no Register method and loads assets from Resources
            // folders of the project; this stub's Register takes the prefab built here, so a later
            // Resources.Load of "Target/Box1" and the like can find it.
            foreach (string box in boxes)
                Resources.Register("Target/" + box, BoxTarget(box));
            var charator = Charator();
            var area = Obj("TargetArea");
            area.transform.localPosition = new Vector3(0, 0, 6);
            var start = Obj("StartPoint", area);
            start.transform.localPosition = new Vector3(-3, 0, 0);
            var end = Obj("EndPoint", area);
            end.transform.localPosition = new Vector3(3, 0, 0);
            var gears = Add<Animator>(Obj("Gears", area));
            var ui = Obj("GameUI", HudCanvas());
            Add<TScene>(Obj("SceneController"), c =>
            {
                c.TargetArea = area;
                c.Charator = charator;
                c.GearAnimator = gears;
                c.StartPoint = start.transform;
                c.EndPoint = end.transform;
                c.UIController = Add<TUI>(ui, u =>
                {
                    Hud(u, ui, c);
                    u.LevelLabel = Add<Text>(Obj("LevelLabel", ui));
                    u.GoalLabel = Add<Text>(Obj("GoalLabel", ui));
                    u.WorkShopSettlementDialog = results;
                    u.DartleTutorialUI = Hidden(Obj("DartleTutorialUI", ui));
                });
                c.ActionTrigger = ui.GetComponentInChildren<ActionTriggerController>();
            });
        }

        /// <summary>A range: one ring target at a time, 6 or 10 m ahead, at a random place.</summary>
        static void RangeScene(GameObject results, System.Action<TrainingSceneController> configure)
        {
            RegisterWeapons();
            foreach (var (name, type) in new[] { ("NormalTarget", TargetObjectType.RingTargetNormal), ("EmptyTarget", TargetObjectType.RingTargetEmpty),
                                                 ("DiamondTarget", TargetObjectType.RingTargetDiamond), ("NewTarget", TargetObjectType.NewRingTargetNormal) })
            {
                Resources.Register("Target/" + name + "Far", RingTarget(name + "Far", type, 10));
                Resources.Register("Target/" + name + "Close", RingTarget(name + "Close", type, 6));
            }
            var charator = Charator();
            var area = Obj("TargetArea");
            var ui = Obj("GameUI", HudCanvas());
            Add<TrainingSceneController>(Obj("SceneController"), c =>
            {
                configure(c);
                c.TargetArea = area;
                c.Charator = charator;
                c.UIController = Add<TrainningUIController>(ui, u =>
                {
                    Hud(u, ui, c);
                    u.MaxRingHitLabel = Add<Text>(Obj("MaxRingHitLabel", ui));
                    u.GoldEarnLabel = Add<Text>(Obj("GoldEarnLabel", ui));
                    u.DiamonEarnLabel = Add<Text>(Obj("DiamonEarnLabel", ui));
                    u.HitNoitfyArea = Obj("HitNoitfyArea", ui).transform;
                    u.HitNotifyPrefab = HitNotify();
                    u.TargetSettlementDialog = results;
                });
                c.ActionTrigger = ui.GetComponentInChildren<ActionTriggerController>();
            });
        }

        static GameObject HudCanvas()
        {
            var canvas = Obj("Canvas");
            Add<Canvas>(canvas);
            return canvas;
        }

        /// <summary>The player: the eye camera (with the post effect a breaking box shows) and the weapon mount.</summary>
        static GameObject Charator()
        {
            var charator = Obj("Player");
            var eye = Obj("Eye", charator);
            var camera = Add<Camera>(eye);
            Add<PostEffectBase>(eye, p => p.enabled = false);
            var mount = Obj("Weapon", eye);
            mount.transform.localPosition = new Vector3(0.2f, -0.25f, 0.5f);
            Add<PlayerCharatorController>(charator, p =>
            {
                p.Eye = camera;
                p.Weapon = mount.transform;
            });
            return charator;
        }

        /// <summary>The round HUD every shooting scene shares: the fire control, reload, pause, ammo and time.</summary>
        static void Hud(GameUIController u, GameObject ui, GameSceneController scene)
        {
            Add<Canvas>(ui);
            u.SceneController = scene;
            var fire = Obj("Fire", ui);
            Add<EventTrigger>(fire);
            Add<ActionTriggerController>(fire);
            Add<Button>(fire);
            u.SemiTrigger = Obj("SemiTrigger", fire);
            u.SemiFireObject = Obj("SemiFireObject", u.SemiTrigger);
            u.SemiFiringObject = Obj("SemiFiringObject", u.SemiTrigger);
            u.AutoTrigger = Obj("AutoTrigger", fire);
            u.AutoFireSlider = Add<Slider>(Obj("AutoFireSlider", u.AutoTrigger));
            u.AutoTips = Hidden(Obj("AutoTips", ui));
            u.ReloadButton = Add<Button>(Obj("ReloadButton", ui));
            u.PauseButton = Add<Button>(Obj("PauseButton", ui));
            u.PauseDialog = Prefab("PauseDialog", typeof(PauseDialogController));
            u.RebronDialog = Prefab("RebronDialog", typeof(RebronDialogController));
            u.CountDownTips = Prefab("CountDownTips");
            u.RemainTimeLabel = Add<Text>(Obj("RemainTimeLabel", ui));
            u.CurrentAmmonLabel = Add<TextMeshProUGUI>(Obj("CurrentAmmonLabel", ui));
            u.StoreAmmonLabel = Add<TextMeshProUGUI>(Obj("StoreAmmonLabel", ui));
            // The loading bar is the panel itself: it hides itself when the reload is done.
            var panel = Hidden(Obj("ReloadNotifyPanel", ui));
            u.ReloadNotifyPanel = panel;
            u.LoadingController = Add<ShotLoadingController>(panel, l => l.BulletProgress = Array<Image>(panel, "BulletProgress", 6));
            u.Gun2DShowArea = Obj("Gun2DShowArea", ui).transform;
            u.Aim = Obj("Aim", ui);
        }

        static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        // ------------------------------------------------------------ weapons

        /// <summary>
        /// One semi-automatic weapon under every gun name the game loads (Mauser, GunNN, the GunNNGold
        /// skins): its Fire clip calls Shoot, CasingRelease and ShotComplete, its Reload clip
        /// ReloadStart and, after the reload time, ReloadComplete.
        /// </summary>
        static void RegisterWeapons()
        {
            var weapon = Prefab("Weapon");
            Add<Animator>(weapon, a => a.runtimeAnimatorController = Clips(
                Clip("Fire", 0.15f, ("Shoot", 0f), ("CasingRelease", 0.05f), ("ShotComplete", 0.12f)),
                Clip("Reload", 1.6f, ("ReloadStart", 0f), ("ReloadComplete", 1.6f))));
            Add<WeaponController>(weapon, w =>
            {
                w.BulletPrefab = Prefab("Bullet", typeof(Rigidbody));
                w.CasingPrefab = Prefab("Casing", typeof(Rigidbody));
                w.MuzzleFlashPrefab = Prefab("MuzzleFlash");
                w.Spark = Prefab("Spark");
                w.AimObject = Prefab("AimCross");
                w.BarrelTransform = Obj("Barrel", weapon).transform;
                w.CasingExitLocation = Obj("CasingExit", weapon).transform;
                w.FireAudio = Add<AudioSource>(Obj("FireAudio", weapon));
                w.ReloadAudio = Add<AudioSource>(Obj("ReloadAudio", weapon));
                w.StoreBulletNum = 10;
                w.RecoilY = 4;
                w.RecoilX = 2;
                w.AimmingOffset = 1.5f;
            });
            Resources.Register("Weapon/Mauser", weapon);
            for (int level = 1; level <= 50; level++)
            {
                Resources.Register("Weapon/Gun" + level.ToString("00"), weapon);
                Resources.Register("Weapon/Gun" + level.ToString("00") + "Gold", weapon);
            }
        }

        /// <summary>
        /// In Unity a RuntimeAnimatorController is not built with new and its animationClips
        /// property is read-only, reporting the clips of an animator controller asset; this stub
        /// lets the clip list be set directly.
        /// </summary>
        static RuntimeAnimatorController Clips(params AnimationClip[] clips) => new RuntimeAnimatorController { animationClips = clips };

        /// <summary>
        /// In Unity an AnimationClip's length is read-only and follows from its curves; this stub
        /// lets the length be set directly, so the Fire clip lasts 0.15 s and the Reload clip 1.6 s
        /// with no curves at all.
        /// </summary>
        static AnimationClip Clip(string name, float length, params (string function, float time)[] events) => new AnimationClip
        {
            name = name,
            length = length,
            events = events.Select(e => new AnimationEvent { functionName = e.function, time = e.time }).ToArray(),
        };

        // ------------------------------------------------------------ targets

        /// <summary>
        /// A box of the levels: the model (a 1 m box mesh with its collider and the fracture that
        /// breaks it into pieces) under the root, as the shot finds targets on the collider's parent.
        /// </summary>
        static GameObject BoxTarget(string name)
        {
            var box = Prefab(name);
            var model = Obj("Model", box);
            Add<MeshFilter>(model, f => f.sharedMesh = BoxMesh(Vector3.zero, Vector3.one));
            Add<MeshRenderer>(model);
            Add<BoxCollider>(model);
            Add<FractureGeometry>(model);
            Add<TargetController>(box, t =>
            {
                t.TargetType = TargetObjectType.ObjectBox;
                t.RandomGeneratePos = false;
                Parts(t, box);
            });
            return box;
        }

        /// <summary>A ring target of the ranges: a 1.2 m board of ten rings, opening and closing in 0.3 s.</summary>
        static GameObject RingTarget(string name, TargetObjectType type, float z)
        {
            var target = Prefab(name);
            Add<BoxCollider>(Obj("Board", target), c => c.size = new Vector3(1.2f, 1.2f, 0.05f));
            Add<Animator>(target, a => a.runtimeAnimatorController = Clips(Clip("Open", 0.3f), Clip("Close", 0.3f)));
            Add<TargetController>(target, t =>
            {
                t.TargetType = type;
                t.TargetMinRadius = 0.06f;
                t.GeneratePosXMin = -1;
                t.GeneratePosXMax = 1;
                t.GeneratePosYMin = -0.5f;
                t.GeneratePosYMax = 0.5f;
                t.GeneratePosZMin = z;
                t.GeneratePosZMax = z;
                Parts(t, target);
            });
            return target;
        }

        // Set, not blank: a blank child would take the FractureGeometry the target looks up in its children.
        static void Parts(TargetController t, GameObject target)
        {
            t.AimLocation = Obj("AimLocation", target);
            t.HitAudio = Add<AudioSource>(Obj("HitAudio", target));
            t.DestroyAudio = Add<AudioSource>(Obj("DestroyAudio", target));
            t.DestoryEffect = Prefab("DestoryEffect");
        }

        /// <summary>A closed box: four vertices a face with the face's normal and uv, 12 outward triangles.</summary>
        public static Mesh BoxMesh(Vector3 center, Vector3 size)
        {
            var vertices = new Vector3[24];
            var normals = new Vector3[24];
            var uv = new Vector2[24];
            var triangles = new int[36];
            Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
            float[] su = { -1, 1, 1, -1 }, sv = { -1, -1, 1, 1 };
            for (int face = 0; face < 6; face++)
            {
                int a = face / 2;
                float sign = face % 2 == 0 ? 1 : -1;
                Vector3 n = axes[a] * sign, u = axes[(a + 1) % 3], v = axes[(a + 2) % 3];
                if (sign < 0) (u, v) = (v, u);
                for (int k = 0; k < 4; k++)
                {
                    vertices[face * 4 + k] = center + Vector3.Scale(n + u * su[k] + v * sv[k], size * 0.5f);
                    normals[face * 4 + k] = n;
                    uv[face * 4 + k] = new Vector2((su[k] + 1) / 2, (sv[k] + 1) / 2);
                }
                int[] quad = { 0, 1, 2, 0, 2, 3 };
                for (int k = 0; k < 6; k++) triangles[face * 6 + k] = face * 4 + quad[k];
            }
            var mesh = new Mesh { vertices = vertices, normals = normals, uv = uv };
            mesh.triangles = triangles;
            return mesh;
        }

        /// <summary>The ranges' hit popup: text and icons that rise and fade.</summary>
        static GameObject HitNotify()
        {
            var notify = Prefab("HitNotify", typeof(CanvasGroup));
            var content = Obj("Content", notify);
            var notifyContent = Obj("NotifyContent", content);
            Add<TraingHitNotifyController>(notify, n =>
            {
                n.Content = content;
                n.NotifyContent = notifyContent;
                n.RingHitText = Add<Text>(Hidden(Obj("RingHitText", notifyContent)));
                n.NotifyGoldIcon = Hidden(Obj("NotifyGoldIcon", notifyContent));
                n.NotifyDiamonIcon = Hidden(Obj("NotifyDiamonIcon", notifyContent));
            });
            return notify;
        }

        // ------------------------------------------------------------ results dialogs

        /// <summary>
        /// The parts of a level's results screen the code shows and hides through their parents:
        /// the award rows, the failed level's gun panel, the pass row of buttons, the diamond dialog.
        /// Buttons whose label the code sets have a Text child.
        /// </summary>
        sealed class ResultParts
        {
            public GameObject MainContent, PassAward, DiamondDialog, GunContainer, Finger;
            public Button DialogCloseButton, AllPassButton, AllPassAwardButton, VideoGetButton, NextLevelButton, ReplayButton, CloseButton, BackIndexBtn;
            public Text DialogText, PassAwardText, AttackAwardText, GunName, FailTipText;

            public ResultParts(GameObject dialog, bool passRowShown)
            {
                MainContent = Obj("MainContent", dialog);
                PassAward = Obj("PassAward", MainContent);
                PassAwardText = Add<Text>(Obj("PassAwardText", PassAward));
                AttackAwardText = Add<Text>(Obj("AttackAwardText", Obj("AttackAward", MainContent)));
                var gunPanel = Hidden(Obj("GunPanel", MainContent));
                GunContainer = Obj("GunContainer", gunPanel);
                GunName = Add<Text>(Obj("GunName", gunPanel));
                FailTipText = Add<Text>(Hidden(Obj("FailTipText", MainContent)));
                // Shown, the pass row sits in the pass award's row, which a lost level hides.
                var passRow = passRowShown ? Obj("AllPass", PassAward) : Hidden(Obj("AllPass", MainContent));
                AllPassButton = Add<Button>(Obj("AllPassButton", passRow));
                AllPassAwardButton = TextButton("AllPassAwardButton", passRow);
                VideoGetButton = TextButton("VideoGetButton", passRow);
                NextLevelButton = Add<Button>(Hidden(Obj("NextLevelButton", MainContent)));
                ReplayButton = Add<Button>(Obj("ReplayButton", MainContent));
                CloseButton = Add<Button>(Obj("CloseButton", MainContent));
                BackIndexBtn = Add<Button>(Hidden(Obj("BackIndexBtn", MainContent)));
                Finger = Hidden(Obj("Finger", MainContent));
                DiamondDialog = Hidden(Obj("DiamondDialog", dialog));
                DialogCloseButton = Add<Button>(Obj("DialogCloseButton", DiamondDialog));
                DialogText = Add<Text>(Obj("DialogText", DiamondDialog));
            }
        }

        static Button TextButton(string name, GameObject parent)
        {
            var go = Obj(name, parent);
            Add<Text>(Obj("Text", go));
            return Add<Button>(go);
        }

        static GameObject WorkshopResults()
        {
            var dialog = Prefab("WorkShopSettlementDialog");
            var p = new ResultParts(dialog, true);
            Add<WorkshopSettlemengtController>(dialog, c =>
            {
                c.MainContent = p.MainContent; c.DiamondDialog = p.DiamondDialog; c.DialogCloseButton = p.DialogCloseButton; c.DialogText = p.DialogText;
                c.AllPassButton = p.AllPassButton; c.AllPassAwardButton = p.AllPassAwardButton; c.VideoGetButton = p.VideoGetButton;
                c.NextLevelButton = p.NextLevelButton; c.ReplayButton = p.ReplayButton; c.CloseButton = p.CloseButton; c.BackIndexBtn = p.BackIndexBtn;
                c.PassAwardText = p.PassAwardText; c.AttackAwardText = p.AttackAwardText; c.GunContainer = p.GunContainer; c.GunName = p.GunName;
                c.FailTipText = p.FailTipText; c.Finger = p.Finger;
                // The reward buttons sit in the pass award's row, which a lost level hides.
                c.GetDiamondButton = TextButton("GetDiamondButton", p.PassAward);
                c.GetMuiltDiamondButton = TextButton("GetMuiltDiamondButton", p.PassAward);
                c.AddPowerDialog = DialogPrefab<AddPowerDialogController>("AddPowerDialog", null);
            });
            return dialog;
        }

        static GameObject ThemeResults()
        {
            var dialog = Prefab("ThemeSettlementDialog");
            var p = new ResultParts(dialog, false);
            p.ReplayButton.gameObject.SetActive(false);
            Add<ThemeSettlemengtController>(dialog, c =>
            {
                c.MainContent = p.MainContent; c.DiamondDialog = p.DiamondDialog; c.DialogCloseButton = p.DialogCloseButton; c.DialogText = p.DialogText;
                c.AllPassButton = p.AllPassButton; c.AllPassAwardButton = p.AllPassAwardButton; c.VideoGetButton = p.VideoGetButton;
                c.NextLevelButton = p.NextLevelButton; c.ReplayButton = p.ReplayButton; c.CloseButton = p.CloseButton; c.BackIndexBtn = p.BackIndexBtn;
                c.PassAwardText = p.PassAwardText; c.AttackAwardText = p.AttackAwardText; c.GunContainer = p.GunContainer; c.GunName = p.GunName;
                c.FailTipText = p.FailTipText; c.Finger = p.Finger;
                c.AddPowerDialog = DialogPrefab<ThemeAddPowerDialogController>("AddPowerDialog", null);
            });
            return dialog;
        }

        /// <summary>The score range's results: the diamond row goes on a failed round.</summary>
        static GameObject ScoreResults()
        {
            var dialog = Prefab("NewTargetSettlementDialog");
            Add<NewTargetSettlementController>(dialog, c =>
            {
                c.DiamondText = Add<Text>(Obj("DiamondText", Obj("Diamond", dialog)));
                c.Succes = Hidden(Obj("Succes", dialog));
                c.Fail = Hidden(Obj("Fail", dialog));
            });
            return dialog;
        }
    }
}
