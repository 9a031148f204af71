using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
// SKELETON (issue 8): members from the callers; behaviour still to be written.
public class LevelBaseSceneController : GameSceneController
{
    public int playLevelCout;
    public bool isTutorial;
    public Animator GearAnimator;
    public Dictionary<int, Tween> tweensDic = new Dictionary<int, Tween>();
    protected virtual GameLevel GetGameLevel() => default;
    protected virtual GameLevelObject GetGameLevelObject(int id) => default;
    public void GoOnTutorial() { }
    public void PlayShaderEffect() { }
    public void Reborn() { }
}
