/*
 * Holds one stage button's progress flags and display data, and drives its look. OnEnable sets the
 * button and marker images from isNext and completed, while Completed and IsNext change them at
 * runtime. UnlockNext checks linked stages, marks uncompleted next stages as next and saves their
 * indices through StageSelectionUI; a last stage instead reports the world finished.
 */
using UnityEngine;
using UnityEngine.UI;


public class StageDetails : MonoBehaviour {

	public int indexInWorld;
	public string stageName;
	public Sprite stageIcon;
	public string stageDescription;

	public Sprite easyDrop1Icon;
	public Sprite easyDrop2Icon;
	public Sprite mediumDrop1Icon;
	public Sprite mediumDrop2Icon;
	public Sprite hardDrop1Icon;
	public Sprite hardDrop2Icon;

	public string stageSceneName;
	public bool isNext;

	public bool completed;
	public bool mediumUnlocked;
	public bool hardUnlocked;

	public bool isLastStage;

	public GameObject completedGreenImage;
	public GameObject isNextImage;

	public StageDetails[] linkedStage;

	public StageDetails[] nextStage;


	public int highestStarEasy;
	public int highestStarMedium;
	public int highestStarHard;

	[Header("For Boss Skills")]
	public int bossIndexAsSummoner = -1;
	public int skillLevelEasy = 1;
	public int skillLevelMedium = 1;
	public int skillLevelHard = 1;

	/// <summary>
	/// The branches are exclusive: a stage that is both next and completed shows only the next
	/// marker, and a completed stage leaves the Button's interactable state unchanged.
	/// </summary>
	void OnEnable (){

		if(isNext == false && completed == false){
			GetComponent<Button>().interactable = false;
		}else if(isNext == true){
			isNextImage.SetActive(true);
			GetComponent<Button>().interactable = true;
		}else if(completed == true){
			completedGreenImage.SetActive(true);
		}

	}

	void WorldFinished(){
		StageSelectionUI.instance.WorldCompleted();
	}

	public void Completed(){
		isNext = false;
		isNextImage.SetActive(false);
		completed = true;
		completedGreenImage.SetActive(true);
	}

	public void IsNext(){
		Debug.Log(gameObject.name + "isNext()");
		isNext = true;
		isNextImage.SetActive(true);

		GetComponent<Button>().interactable = true;
		Debug.Log("Is Next = " + isNext);
	}

	public void UnlockNext () {

		if (isLastStage) 
		{
			WorldFinished ();

			return;
		}

		// Successors unlock only once every linked stage is completed; the first incomplete one
		// returns with nothing unlocked.
		if(linkedStage.Length > 0){

			for(int i = 0; i < linkedStage.Length; i++){

				Debug.Log(linkedStage[i].stageName);
				Debug.Log(linkedStage[i].completed);

				if(linkedStage[i].completed == false){

					Debug.Log("Linked stage not completed.");
					return;
				}


			}

			Debug.Log("Linked stage completed.");
		}
			

		if(nextStage.Length > 0){
			for(int i = 0; i < nextStage.Length; i++){

				// Completed successors are skipped, so they keep their completed look and their
				// index is not saved again.
				if(nextStage[i].completed == false){

					Debug.Log("Unlocked " + nextStage[i]);

					nextStage[i].IsNext();

					StageSelectionUI.instance.SaveNextStageAfterWon(nextStage[i].indexInWorld);
				}
			}
		}
	}

	public void UnlockMedium () {
		mediumUnlocked = true;
	}

	public void UnlockHard () {
		hardUnlocked = true;
	}
}
