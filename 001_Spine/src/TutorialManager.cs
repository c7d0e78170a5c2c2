/*
 * Drives the town tutorial hints. Every frame, Update finds the first unfinished tutorial in a
 * fixed order (UpgradeRecipe, OpenQuestPanel, SwitchCharacter, OpenEndlessPanel), shows its hint
 * object and hides the hints of finished ones. It also holds the fixed actor lists for the two
 * tutorial levels as category and key pairs, which GetTutorialActor returns.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {
  private static TutorialManager __inst;
  /// <summary>
  /// Indexed by hint: 0 quest panel, 1 upgrade recipe, 2 switch character and 3 endless panel, so
  /// it needs at least four entries.
  /// </summary>
  public GameObject[] TownTutorialStep;

  void Awake() {
    // A duplicate removes only this component, not its GameObject, and leaves the first instance
    // registered.
    if (__inst != null) {
      DestroyObject (this);
      return;
    }
    __inst = this;
  }

  public static TutorialManager Instance {
    get {
      return __inst;
    }
  }

  void Update () {
    // Each unfinished check returns early, so later hints are neither shown nor hidden until the
    // earlier tutorials are done.
    if (!SaveDataManager.Instance.HaveFinishTutorial ("UpgradeRecipe")) {
      // Shown only while at most one UI is open, so the hint disappears behind other panels.
      if (UIManager.Instance.GetCurUICount () <= 1) {
        TownTutorialStep [1].SetActive (true);
      } else
        TownTutorialStep [1].SetActive (false);
      return;
    } else {
      TownTutorialStep [1].SetActive (false);
    }

    if (!SaveDataManager.Instance.HaveFinishTutorial ("OpenQuestPanel")) {
      // Open Mission Panel
      if (!UIManager.Instance.IsShowing (UINames.UI_MISSION_PANEL)) {
        TownTutorialStep [0].SetActive (true);
      } else
        TownTutorialStep [0].SetActive (false);
      return;
    } else {
      TownTutorialStep [0].SetActive (false);
    }

    // Waits until the maid character is unlocked; before that, this hint stays hidden and the
    // check falls through to the endless hint.
    if (!SaveDataManager.Instance.HaveFinishTutorial ("SwitchCharacter")
      && SaveDataManager.Instance.HaveUnlockCharacter ("maid")) {
      if (!TownTutorialStep [2].activeSelf) {
        TownTutorialStep [2].SetActive (true);
      }
      return;
    } else {
      TownTutorialStep [2].SetActive (false);
    }

    // Appears only once level main05 has been passed; it is last in the chain, so it needs no
    // early return.
    if (!SaveDataManager.Instance.HaveFinishTutorial ("OpenEndlessPanel")
      && SaveDataManager.Instance.HavePassLevel ("main05")) {
      if (!TownTutorialStep [3].activeSelf) {
        TownTutorialStep [3].SetActive (true);
      }
    } else {
      TownTutorialStep [3].SetActive (false);
    }
  }

  /// <summary>
  /// Layout for tutorial level 0: each pair names an actor category and a data key, and Obstacle
  /// and Portal entries carry empty keys.
  /// </summary>
  public static StrStrPair[] Tutorial1Actor = new[]{
    new StrStrPair("Player", "shepherd"),
    new StrStrPair("Props", "TutorialMessage1"),
    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Props", "Coin"),
    new StrStrPair("Props", "Pot"),
    new StrStrPair("Props", "Coin"),
    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Props", "TutorialMessage2"),
    new StrStrPair("Props", "TutorialMessage4"),
    new StrStrPair("Enemy", "Dummy"),
    new StrStrPair("Enemy", "Dummy"),
    new StrStrPair("Portal", string.Empty),
    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Enemy", "Dummy"),
    new StrStrPair("Props", "Coin"),
    new StrStrPair("Props", "Pot"),
    new StrStrPair("Props", "Coin"),
    new StrStrPair("Props", "Coin"),
    new StrStrPair("Enemy", "Dummy"),
    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Props", "TutorialMessage3"),
    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Props", "Pot"),
    new StrStrPair("Props", "TutorialMessage5"),
    new StrStrPair("Props", "Metal"),
    new StrStrPair("Props", "Wood1"),
    new StrStrPair("Props", "Coin"),
    new StrStrPair("Props", "Wood1"),
    new StrStrPair("Props", "Meat"),
    new StrStrPair("Props", "Wood1"),
    new StrStrPair("Props", "Gem"),
    new StrStrPair("Props", "Silk"),
    new StrStrPair("Props", "Meat"),
  };

  public static StrStrPair[] Tutorial2Actor = new[]{
    new StrStrPair("Props", "Gem"),
    new StrStrPair("Props", "Pot"),
    new StrStrPair("Props", "Coin"),
    new StrStrPair("Props", "Meat"),
    new StrStrPair("Obstacle", string.Empty),

    new StrStrPair("Player", "shepherd"),
    new StrStrPair("Props", "Wood1"),
    new StrStrPair("Enemy", "Dummy"),
    new StrStrPair("Props", "Wood1"),
    new StrStrPair("Enemy", "PigNoLoot"),
    new StrStrPair("Props", "TutorialMessage6"),

    new StrStrPair("Enemy", "PigNoLoot"),
    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Props", "Metal"),
    new StrStrPair("Props", "Metal"),
    new StrStrPair("Props", "Energy_Pool"),
    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Enemy", "PigNoLoot"),
    new StrStrPair("Props", "TutorialMessage7"),

    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Enemy", "Dummy"),
    new StrStrPair("Enemy", "TreemanNoLoot"),
    new StrStrPair("Enemy", "MantisNoLoot"),

    new StrStrPair("Props", "TutorialMessage5"),
    new StrStrPair("Props", "Tent"),
    new StrStrPair("Enemy", "Dummy"),
    new StrStrPair("Portal", string.Empty),
    new StrStrPair("Props", "Coin"),
    new StrStrPair("Props", "Meat"),

    new StrStrPair("Obstacle", string.Empty),
    new StrStrPair("Props", "Pot"),
    new StrStrPair("Props", "Coin"),
    new StrStrPair("Enemy", "Dummy"),
  };

  /// <summary>
  /// Level 0 gets the first layout; any other value, including negatives, gets the second.
  /// </summary>
  public static StrStrPair[] GetTutorialActor(int level) {
    if (level == 0) {
      return Tutorial1Actor;
    }
    return Tutorial2Actor;
  }
}
