/*
 * Shows the tutorial overlay for the current tutorial step. ChoseStepUI first removes every child
 * under this object, then instantiates the prefab matched to TutorialStepManager's current step as
 * a new child. A step without a case leaves the area empty. The method runs at Start and can be
 * called again whenever the step changes.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialController : MonoBehaviour
{
    public GameObject FistGameTutorial;
    public GameObject ShowGunTutorial;
    public GameObject CompoundGunTutorial;
    public GameObject BuyGunTutorial;
    public GameObject SecondGameTutorial;
    public GameObject SecondBuyGunTutorial;
    public GameObject RecruitModelTutorial;
    public GameObject OpenAirDropBox;
    public GameObject GetAirDropGun;

    private void Start()
    {
        ChoseStepUI();
    }

    public void ChoseStepUI()
    {
        DestroyAllUI();
        switch (TutorialStepManager.Instance.tutorialStep)
        {
            case GameType.TutorialStep.fistGame:
                Instantiate(FistGameTutorial, transform);
                break;
            case GameType.TutorialStep.compoundGun:
                Instantiate(CompoundGunTutorial, transform);
                break;
            case GameType.TutorialStep.buyGun:
                Instantiate(BuyGunTutorial, transform);
                break;
            case GameType.TutorialStep.secondGame:
                Instantiate(SecondGameTutorial, transform);
                break;
            case GameType.TutorialStep.unlockTrainModel:
                Instantiate(RecruitModelTutorial, transform);
                break;
            case GameType.TutorialStep.openAirDropBox:
                Instantiate(OpenAirDropBox, transform);
                break;
            case GameType.TutorialStep.getAirDropGun:
                Instantiate(GetAirDropGun, transform);
                break;
        }
    }

    private void DestroyAllUI()
    {
        foreach (Transform child in transform)
        {
            // Destroy is deferred to the end of the frame, so the loop over the transform is not
            // disturbed, but the old overlay still exists alongside the new one for that frame.
            Destroy(child.gameObject);
        }
    }
}
