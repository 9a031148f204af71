/*
 * Runs the in-game pause dialog for the workshop and training scenes. Init must be called first,
 * because it stores the scene controller that every button handler uses and wires the buttons.
 * Each action reports a tutorial code to the SDK when the scene type and tutorial step match, then
 * resumes, restarts or leaves the level. Scene checks compare exact runtime types, so a subclass
 * of either controller matches neither branch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseDialogController : MonoBehaviour
{
	private GameSceneController _sceneController;
	
	public Button CloseButton;

	public Button GoOnButton;

	public Button ReplayButton;

	public Button BlackButton;
	
	public void Init(GameSceneController gameSceneController)
	{
		_sceneController = gameSceneController;
		
		// Reports a code chosen by the scene type and the current tutorial step.
		if (_sceneController.GetType() == typeof(WorkshopSceneController))
		{
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
			{
				GameConst.Instance.sdkManager.reportUserGuide(1001);
			}
			
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
			{
				GameConst.Instance.sdkManager.reportUserGuide(2001);
			}
		}
		

		if (_sceneController.GetType() == typeof(TrainingSceneController))
		{
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.unlockTrainModel)
			{
				GameConst.Instance.sdkManager.reportUserGuide(4001);
			}
		}
	      InitButton();
	}

	private void InitButton()
	{
		BlackButton.onClick.AddListener(Black);
		GoOnButton.onClick.AddListener(GoOnGame);
		// The close button behaves the same as continuing.
		CloseButton.onClick.AddListener(GoOnGame);
		ReplayButton.onClick.AddListener(RePlay);
	}

	private void RePlay()
	{
		if (_sceneController.GetType() == typeof(WorkshopSceneController))
		{
			// Replaying during a guided workshop game leaves tutorial mode: the gear animation
			// returns to normal speed and the stored tweens are cleared.
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
			{
				GameConst.Instance.sdkManager.reportUserGuide(1003);
				(_sceneController as WorkshopSceneController).isTutorial = false;
				(_sceneController as WorkshopSceneController).GearAnimator.speed = 1;
				(_sceneController as WorkshopSceneController).tweensDic.Clear();
			}
			
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
			{
				GameConst.Instance.sdkManager.reportUserGuide(2003);
				(_sceneController as WorkshopSceneController).isTutorial = false;
				(_sceneController as WorkshopSceneController).GearAnimator.speed = 1;
				(_sceneController as WorkshopSceneController).tweensDic.Clear();
			}
		}
		

		if (_sceneController.GetType() == typeof(TrainingSceneController))
		{
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.unlockTrainModel)
			{
				GameConst.Instance.sdkManager.reportUserGuide(4003);
				
			}
		}
		
		// Destroy takes effect at the end of the frame, so the two calls after it still run in
		// this handler.
		Destroy(gameObject);
		_sceneController.StartGame();
		_sceneController.ReplayReporte();
	}

	private void GoOnGame()
	{
		if (_sceneController.GetType() == typeof(WorkshopSceneController))
		{
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
			{
				GameConst.Instance.sdkManager.reportUserGuide(1002);
			}
			
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
			{
				GameConst.Instance.sdkManager.reportUserGuide(2002);
			}
		}
		

		if (_sceneController.GetType() == typeof(TrainingSceneController))
		{
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.unlockTrainModel)
			{
				GameConst.Instance.sdkManager.reportUserGuide(4002);
			}
		}
		// Unpausing happens here and in Black; RePlay does not touch this flag.
		_sceneController.GamePause = false;
		Destroy(gameObject);
	}
	
	private void Black()
	{
		if (_sceneController.GetType() == typeof(TrainingSceneController))
		{
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.unlockTrainModel)
			{
				GameConst.Instance.sdkManager.reportUserGuide(4004);
				// Leaving the training tutorial advances the step to waitAirDrop.
				TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.waitAirDrop;
			}

			// The help-dialog flag is stored and raised on the tutorial manager only on the first
			// exit from training.
			if (!StorageManager.Instance.storage.ShowHelpDialog)
			{
				StorageManager.Instance.storage.ShowHelpDialog = true;
				TutorialStepManager.Instance.showHelpDialog = true;
			}
		}
		

		if (_sceneController.GetType() == typeof(WorkshopSceneController))
		{
			// The two workshop checks run in sequence, but the first moves the step to buyGun, so
			// at most one of them fires per exit.
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.fistGame)
			{
				GameConst.Instance.sdkManager.reportUserGuide(1004);
				TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.buyGun;
			}
			
			if (TutorialStepManager.Instance.tutorialStep == GameType.TutorialStep.secondGame)
			{
				GameConst.Instance.sdkManager.reportUserGuide(2004);
				TutorialStepManager.Instance.tutorialStep = GameType.TutorialStep.waitLevel;
				// Records the workshop as the last scene before returning to the main scene.
				TutorialStepManager.Instance.lastSceneName = "WorkshopScene";
			}
		}
		_sceneController.GamePause = false;
		// The main scene loads asynchronously, and the dialog is destroyed right away without
		// waiting for the load.
		SceneManager.LoadSceneAsync("MainScene");
		Destroy(gameObject);
	}
}
