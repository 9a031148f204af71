using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the level scenes (main and theme levels): boxes ride the conveyor from StartPoint to
/// EndPoint, one every MinIntervalTime..MaxIntervalTime seconds, each kind picked with its count in
/// the level's ObjectConfig as weight. The goal is the sum of those counts; breaking that many
/// boxes wins the round. Time running out offers one revival before the results where a scene's
/// OnGameEnd comes here (the theme levels; WorkshopSceneController ends its rounds itself).
/// </summary>
public class LevelBaseSceneController : GameSceneController
{
    /// <summary>
    /// Set and read by the results screen and the player's first shot to report the tutorial's
    /// replay steps.
    /// </summary>
    public int playLevelCout;
    /// <summary>
    /// Set on the scene's first round during the tutorial games: each box then stops the conveyor
    /// halfway until the player shoots (GoOnTutorial).
    /// </summary>
    public bool isTutorial;
    /// <summary>
    /// The conveyor's gears; speed 0 means the conveyor is held.
    /// </summary>
    public Animator GearAnimator;
    /// <summary>
    /// The moving tween of each box on the conveyor, by TargetID.
    /// </summary>
    public Dictionary<int, Tween> tweensDic = new Dictionary<int, Tween>();
    public Transform StartPoint;
    public Transform EndPoint;
    /// <summary>
    /// Seconds a box takes from StartPoint to EndPoint.
    /// </summary>
    public float MoveTime = 8f;
    /// <summary>
    /// Seconds the eye's post effect stays on after a box breaks.
    /// </summary>
    public float ShaderEffectTime = 0.3f;

    private GameLevel _gameLevel;
    private WeightSelect.WeightSelectItem<int>[] _objectSelectList;
    // Boxes on the conveyor not yet broken, the oldest (furthest along) first.
    private List<TargetController> _targets = new List<TargetController>();
    private float _spawnCountdown;
    private int _baseID;

    protected override void Awake()
    {
        // Set before base.Awake, whose StartGame starts the first round.
        Timeout = (int)GameConst.Instance.GetGameTime["customs_time"];
        isTutorial = TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame
            || TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame;
        base.Awake();
    }

    /// <summary>
    /// Subclasses set InfoManager.WorkshopLevel before calling this, so GetGameLevel reads the level
    /// about to be played.
    /// </summary>
    public override void StartGame()
    {
        base.StartGame();

        _gameLevel = GetGameLevel();
        int goal = 0;
        var selectList = new List<WeightSelect.WeightSelectItem<int>>();
        foreach (var objectConfig in _gameLevel.ObjectConfig)
        {
            goal += objectConfig.Value;
            selectList.Add(new WeightSelect.WeightSelectItem<int>(objectConfig.Value, objectConfig.Key));
        }
        _objectSelectList = selectList.ToArray();
        InfoManager.Instance.ResetWorkshopModelInfo(goal);

        // Boxes left from the last round go; broken ones finish on their own timer.
        foreach (var target in _targets)
        {
            if (target)
            {
                Destroy(target.gameObject);
            }
        }
        _targets.Clear();
        tweensDic.Clear();
        CurrentTarget = null;
        _spawnCountdown = 0;

        var levelUI = (LevelBaseUIController)UIController;
        levelUI.UpdateLevelText();
        levelUI.UpdateGoalLabel();
    }

    protected virtual GameLevel GetGameLevel()
    {
        return ConfigManager.Instance.GetGameLevel(InfoManager.Instance.WorkshopLevel);
    }

    protected virtual GameLevelObject GetGameLevelObject(int id)
    {
        return ConfigManager.Instance.GetGameLevelObject(id);
    }

    protected override void Update()
    {
        base.Update();
        if (GamePause || !GameStart)
        {
            return;
        }

        _countBrokenTargets();
        if (!GameStart)
        {
            return;
        }

        // No new box while the conveyor is held.
        if (GearAnimator.speed > 0)
        {
            _spawnCountdown -= Time.deltaTime;
            if (_spawnCountdown <= 0)
            {
                _spawnTarget();
                _spawnCountdown = Random.Range(_gameLevel.MinIntervalTime, _gameLevel.MaxIntervalTime);
            }
        }

        // The auto-aim follows the box furthest along the conveyor.
        CurrentTarget = _targets.Count > 0 ? _targets[0].gameObject : null;
    }

    private void _countBrokenTargets()
    {
        int broken = 0;
        for (int i = _targets.Count - 1; i >= 0; i--)
        {
            if (_targets[i].ObjectHP <= 0)
            {
                _targets.RemoveAt(i);
                broken++;
            }
        }
        if (broken == 0)
        {
            return;
        }

        InfoManager.Instance.WorksopDestoryCount += broken;
        ((LevelBaseUIController)UIController).UpdateGoalLabel();
        if (InfoManager.Instance.WorksopDestoryCount >= InfoManager.Instance.WorkshopDestoryGoal)
        {
            OnGameEnd(true);
        }
    }

    private void _spawnTarget()
    {
        GameLevelObject levelObject = GetGameLevelObject(WeightSelect.Select(_objectSelectList));
        GameObject box = Instantiate(Resources.Load<GameObject>("Target/" + levelObject.PrefabName));
        box.transform.SetParent(TargetArea.transform, false);
        box.transform.position = StartPoint.position;

        TargetController controller = box.GetComponent<TargetController>();
        controller.Init(this);
        int id = _baseID++;
        controller.TargetID = id;
        controller.ObjectHP = levelObject.ObjectHP;
        controller.ObjectMaxHP = levelObject.ObjectHP;
        controller.Show(null);
        _targets.Add(controller);
        controller.OnTargetDestory += () =>
        {
            tweensDic.Remove(id);
            _targets.Remove(controller);
        };

        // Two halves, so a tutorial box can stop the conveyor in the middle of the view.
        Vector3 middle = Vector3.Lerp(StartPoint.position, EndPoint.position, 0.5f);
        tweensDic[id] = box.transform.DOMove(middle, MoveTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensDic[id] = box.transform.DOMove(EndPoint.position, MoveTime / 2).SetEase(Ease.Linear).OnComplete(() =>
            {
                Destroy(box);
            });
            if (isTutorial)
            {
                _holdConveyor();
            }
        });
    }

    private void _holdConveyor()
    {
        GearAnimator.speed = 0;
        foreach (var tween in tweensDic.Values)
        {
            tween.Pause();
        }
    }

    /// <summary>
    /// Called by each shot while isTutorial: the held conveyor moves on.
    /// </summary>
    public void GoOnTutorial()
    {
        GearAnimator.speed = 1;
        foreach (var tween in tweensDic.Values)
        {
            tween.Play();
        }
    }

    /// <summary>
    /// Called by a box as it breaks: the eye's post effect shows for ShaderEffectTime.
    /// </summary>
    public void PlayShaderEffect()
    {
        PlayerCharator.Eye.GetComponent<PostEffectBase>().enabled = true;
        CancelInvoke("_stopShaderEffect");
        Invoke("_stopShaderEffect", ShaderEffectTime);
    }

    private void _stopShaderEffect()
    {
        PlayerCharator.Eye.GetComponent<PostEffectBase>().enabled = false;
    }

    /// <summary>
    /// Time running out opens the revive offer instead of the results, once a round and while
    /// today's revivals (GameConst.RebronCount) last; declining it opens the results.
    /// </summary>
    protected override void OnGameEnd(bool succes)
    {
        if (!succes && GameStart && !_isReborn && StorageManager.Instance.storage.RebronCount < GameConst.Instance.RebronCount)
        {
            GameStart = false;
            AudioManager.Instance.StopLoopEffect();
            UIController.OpenRebronDialog();
            return;
        }
        base.OnGameEnd(succes);
    }
}
