/*
 * Runs a debug cheat screen that turns typed or button-generated strings of the form
 * "keyword=argument[=more]" into direct changes to game state, saves, online services and the UI.
 * Button clicks and the confirm key both route to RedeemCode, which passes the text to
 * ParseCheats, maps the returned RedeemResult to a localized alert, and shows it. The Populate
 * methods replace the scroll view's children with a grid of buttons, each holding a prebuilt cheat
 * string. Controller navigation goes through ControllerSelector, which OnAxisMovement builds
 * lazily from the active buttons and OnDisable closes. The markedAsDone list is state shared only
 * between the targetquest cheat and the recursive MarkAsDone.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using TapjoyUnity;
using UnityEngine;

/// <summary>
/// Registered with JalririaInputManager while enabled, so it receives key and stick events only
/// between OnEnable and OnDisable.
/// </summary>
public class CheatsScreen : MonoBehaviour, IFullInputListener, IInputKeyListener, IMovementAxisListener, IInputListener
{
    #region Fields

    /// <summary>
    /// Disabled on every enable and re-enabled by OnPromoCodeChange once the code field holds any
    /// text.
    /// </summary>
    [SerializeField]
    private JalririaSimpleButton _redeemButton;

    public UIInput codeField;

    public UILabel codeResult;

    public GameObject nest;

    public JalririaSimpleButton buttonPrefab;

    private const string TAG_BLACK = "[000000]";

    private const string TAG_GREEN = "[5A8956]";

    private const string TAG_RED = "[CE2B37]";

    public UIScrollView scrollview;
    public GameObject leftSide;
    public GameObject rightSide;

    public UISprite bg;

    /// <summary>
    /// Visited set for MarkAsDone's walk over prerequisites; the targetquest cheat clears it before
    /// each walk so earlier runs don't block quests.
    /// </summary>
    private List<Quest> markedAsDone = new List<Quest>();

    #endregion

    #region MonoBehaviour Callbacks

    public void OnEnable()
    {
        // The field is cleared below, so the redeem button starts disabled to match the empty
        // text.
        _redeemButton.IsEnabled = false;
        codeResult.text = TAG_BLACK + Language.GetWithParams("System_ApplyCode", null, string.Empty);
        codeField.value = string.Empty;
        JalririaInputManager.RegisterListener(this);
        
        // Portrait shows only the left column, shifted 100 units right and on a 210-wide
        // background; landscape puts it back at the origin, shows the right column and widens the
        // background to 410.
        if(!JalririaResolutionChange.IsLandscape())
        {
            leftSide.gameObject.transform.localPosition = new Vector3(100f, 0, 0);
            rightSide.gameObject.SetActive(false);
            bg.width = 210;
        }
        else
        {
            leftSide.gameObject.transform.localPosition = new Vector3(0f, 0, 0);
            rightSide.gameObject.SetActive(true);
            bg.width = 410;
        }
    }

    /// <summary>
    /// Closing the selector first drops any controller highlight on buttons that the next enable or
    /// Populate call may destroy.
    /// </summary>
    private void OnDisable()
    {
        ControllerSelector.Instance.Close();
        JalririaInputManager.UnregisterListener(this);
    }

    #endregion

    /// <summary>
    /// Passing false skips inactive buttons, so the controller can only move between buttons that
    /// are currently visible.
    /// </summary>
    private List<JalririaSimpleButton> GetButtons()
    {
        var buttons = new List<JalririaSimpleButton>();
        buttons.AddRange(transform.GetComponentsInChildren<JalririaSimpleButton>(false));
        return buttons;
    }

    /// <summary>
    /// Only the left stick is handled; the selector is built on first movement from the buttons
    /// that exist then, so buttons made later by a Populate call are not included until it is
    /// initialized again.
    /// </summary>
    public void OnAxisMovement(string evt, Vector2 movement)
    {
        switch(evt)
        {
            case InputEvents.LeftStick:
                if(!ControllerSelector.Instance.Initialized)
                {
                    ControllerSelector.Instance.Init(false, true, 0, GetButtons().ToArray());
                }
                ControllerSelector.Instance.Move(movement);
                break;
        }
    }

    public void OnPromoCodeChange(string text)
    {
        _redeemButton.IsEnabled = !string.IsNullOrEmpty(text);
    }

    public void OnControllerChange()
    {
    }

    /// <summary>
    /// Only Close and Confirm reach the tap sound; every other event returns from the default
    /// branch without playing it.
    /// </summary>
    public void OnKeyPress(string evt, bool isPressed)
    {
        switch(evt)
        {
            case InputEvents.Close:
                Close();
                break;
            case InputEvents.Confirm:
                // With text in the field, Confirm redeems it; with an empty field it presses the
                // button under the controller highlight instead. The selector is closed in both
                // cases.
                if(!string.IsNullOrEmpty(codeField.value))
                {
                    RedeemCode();
                }
                else
                {
                    ControllerSelector.Instance.Select();
                }
                ControllerSelector.Instance.Close();
                break;
            default:
                return;
        }
        MediaLibrary.Instance.PlayTapSound();
    }

    /// <summary>
    /// Lists only places recorded in the campaign save as visited, one per row, 20 units apart,
    /// with the completion percentage after the name; does nothing when there is no campaign save.
    /// </summary>
    public void PopulatePlacesComletionPercentages()
    {
        if(SaveManager.Instance.CampaignSave != null)
        {
            var row = 0;
            // Old buttons are destroyed and the scroll is moved to the top before new buttons are
            // added, and both scroll steps are repeated at the end once the new children exist.
            nest.transform.DestroyAllChildren();
            scrollview.verticalScrollBar.value = 0f;
            scrollview.ResetPosition();
            // Sorts a copy by internal name so the library's own list order is left as it is.
            List<Place> places = new List<Place>(GameLibrary.Instance.places);
            places.Sort((Place h, Place k) => h.name.CompareTo(k.name));
            foreach(var place in places)
            {
                if(SaveManager.Instance.CampaignSave.PlacesVisited.ContainsKey(place.name))
                {
                    var button = buttonPrefab.gameObject.Instantiate<JalririaSimpleButton>(nest.transform, new Vector3(0, -20 * row, 0f));
                    button.ButtonSprite.width = 160;
                    button.Label.width = 152;
                    // The "[-]" tag closes an NGUI colour that the place name may open.
                    // QuestCompletedPercentage is treated as a fraction: 0.456 becomes 45.6 and
                    // prints as "46" with the "0" format.
                    button.Label.text = place.placeName + "[-] " + Language.GetWithParams("Map_QuestCompletionPct", "Interface", (place.QuestCompletedPercentage*100).ToString("0"));
                    // The button carries "place=<name>", which Cheat passes through RedeemCode to
                    // the place branch of ParseCheats.
                    button.SetClickDelegate("Cheat", this, "place="+place.name);
                    row++;
                }
            }
            scrollview.verticalScrollBar.value = 0f;
            scrollview.ResetPosition();
        }
    }

    /// <summary>
    /// Same layout as the other grid lists: three 60-wide columns at x = -60, 0 and 60, rows 20
    /// units down. The fifth button (index 4) lands at column 1, row 1, that is (0, -20).
    /// </summary>
    public void PopulatePlaces()
    {
        var row = 0;
        var column = 0;
        nest.transform.DestroyAllChildren();
        scrollview.verticalScrollBar.value = 0f;
        scrollview.ResetPosition();
        List<Place> places = new List<Place>(GameLibrary.Instance.places);
        places.Sort((Place h, Place k) => h.name.CompareTo(k.name));
        foreach(var place in places)
        {
            var button = buttonPrefab.gameObject.Instantiate<JalririaSimpleButton>(nest.transform, new Vector3(-60 + (60 * column), -20 * row, 0f));
            button.ButtonSprite.width = 60;
            button.Label.width = 56;
            button.Label.text = place.placeName;
            button.SetClickDelegate("Cheat", this, "place=" + place.name);
            column++;
            if(column == 3)
            {
                column = 0;
                row++;
            }
        }
        scrollview.verticalScrollBar.value = 0f;
        scrollview.ResetPosition();
    }

    /// <summary>
    /// Each button holds "undone=&lt;quest name&gt;"; the undone branch matches by substring, so a
    /// short name can also reset other quests whose names contain it.
    /// </summary>
    public void PopulateMainQuestUndone()
    {
        var row = 0;
        var column = 0;
        nest.transform.DestroyAllChildren();
        scrollview.verticalScrollBar.value = 0f;
        scrollview.ResetPosition();
        List<Quest> all = GameLibrary.Instance.GetAllQuests();
        all.Sort((Quest h, Quest k) => h.name.CompareTo(k.name));
        foreach(var quest in all)
        {
            var button = buttonPrefab.gameObject.Instantiate<JalririaSimpleButton>(nest.transform, new Vector3(-60 + (60 * column), -20 * row, 0f));
            button.ButtonSprite.width = 60;
            button.Label.width = 56;
            // Labels are cut to fit the 56-wide label. A name whose first underscore sits past
            // index 8 shows everything before it ("abcdefghij_x" gives "abcdefghij"); otherwise at
            // most the first 8 characters show ("ab_cd" stays "ab_cd"). A name with no underscore
            // gets -1 here and takes the 8-character branch.
            if(quest.name.IndexOf("_") > 8)
            {
                button.Label.text = quest.name.Substring(0, quest.name.IndexOf("_"));
            }
            else
            {
                button.Label.text = quest.name.Substring(0, quest.name.Length > 8 ? 8 : quest.name.Length);
            }
            button.SetClickDelegate("Cheat", this, "undone="+quest.name);
            column++;
            if(column == 3)
            {
                column = 0;
                row++;
            }
        }
        scrollview.verticalScrollBar.value = 0f;
        scrollview.ResetPosition();
    }

    /// <summary>
    /// Mirror of PopulateMainQuestUndone, with buttons carrying "done=&lt;quest name&gt;" for the
    /// done branch of ParseCheats.
    /// </summary>
    public void PopulateMainQuestDone()
    {
        var row = 0;
        var column = 0;
        nest.transform.DestroyAllChildren();
        scrollview.verticalScrollBar.value = 0f;
        scrollview.ResetPosition();
        List<Quest> all = GameLibrary.Instance.GetAllQuests();
        all.Sort((Quest h, Quest k) => h.name.CompareTo(k.name));
        foreach(var quest in all)
        {
            var button = buttonPrefab.gameObject.Instantiate<JalririaSimpleButton>(nest.transform, new Vector3(-60 + (60 * column), -20 * row, 0f));
            button.ButtonSprite.width = 60;
            button.Label.width = 56;
            if(quest.name.IndexOf("_") > 8)
            {
                button.Label.text = quest.name.Substring(0, quest.name.IndexOf("_"));
            }
            else
            {
                button.Label.text = quest.name.Substring(0, quest.name.Length > 8 ? 8 : quest.name.Length);
            }
            button.SetClickDelegate("Cheat", this, "done=" + quest.name);
            column++;
            if(column == 3)
            {
                column = 0;
                row++;
            }
        }
        scrollview.verticalScrollBar.value = 0f;
        scrollview.ResetPosition();
    }

    /// <summary>
    /// Unlike the other quest lists, these buttons call SetQuestActive directly with the bare quest
    /// name rather than going through a cheat string.
    /// </summary>
    public void PopulateSetQuestActive()
    {
        var row = 0;
        var column = 0;
        nest.transform.DestroyAllChildren();
        scrollview.verticalScrollBar.value = 0f;
        scrollview.ResetPosition();
        List<Quest> all = GameLibrary.Instance.GetAllQuests();
        all.Sort((Quest h, Quest k) => h.name.CompareTo(k.name));
        foreach(var quest in all)
        {
            var button = buttonPrefab.gameObject.Instantiate<JalririaSimpleButton>(nest.transform, new Vector3(-60 + (60 * column), -20 * row, 0f));
            button.ButtonSprite.width = 60;
            button.Label.width = 56;
            if(quest.name.IndexOf("_") > 8)
            {
                button.Label.text = quest.name.Substring(0, quest.name.IndexOf("_"));
            }
            else
            {
                button.Label.text = quest.name.Substring(0, quest.name.Length > 8 ? 8 : quest.name.Length);
            }
            button.SetClickDelegate("SetQuestActive", this, quest.name);
            column++;
            if(column == 3)
            {
                column = 0;
                row++;
            }
        }
        scrollview.verticalScrollBar.value = 0f;
        scrollview.ResetPosition();
    }

    /// <summary>
    /// Buttons pass the monster name to MonsterManualIncrement, which builds the cheat string;
    /// after the two sorts the final order is by Level.
    /// </summary>
    public void PopulateIncrementMonsters()
    {
        var row = 0;
        var column = 0;
        nest.transform.DestroyAllChildren();
        scrollview.verticalScrollBar.value = 0f;
        scrollview.ResetPosition();
        var list = new List<Character>(GameLibrary.Instance.monstersTypes);
        // Alphabetically
        list.Sort((Character h, Character k) => h.CharacterName(1).CompareTo(k.CharacterName(1)));
        // Level
        list.Sort((Character h, Character k) => h.Level.CompareTo(k.Level));
        foreach(var monster in list)
        {
            var button = buttonPrefab.gameObject.Instantiate<JalririaSimpleButton>(nest.transform, new Vector3(-60 + (60 * column), -20 * row, 0f));
            button.ButtonSprite.width = 60;
            button.Label.width = 56;
            button.Label.text = monster.name;
            button.SetClickDelegate("MonsterManualIncrement", this, monster.name);
            column++;
            if(column == 3)
            {
                column = 0;
                row++;
            }
        }
        scrollview.verticalScrollBar.value = 0f;
        scrollview.ResetPosition();
    }

    /// <summary>
    /// Same list as PopulateIncrementMonsters, wired to MonsterManualDecrement.
    /// </summary>
    public void PopulateDecrementMonsters()
    {
        var row = 0;
        var column = 0;
        nest.transform.DestroyAllChildren();
        scrollview.verticalScrollBar.value = 0f;
        scrollview.ResetPosition();
        var list = new List<Character>(GameLibrary.Instance.monstersTypes);
        // Alphabetically
        list.Sort((Character h, Character k) => h.CharacterName(1).CompareTo(k.CharacterName(1)));
        // Level
        list.Sort((Character h, Character k) => h.Level.CompareTo(k.Level));
        foreach(var monster in list)
        {
            var button = buttonPrefab.gameObject.Instantiate<JalririaSimpleButton>(nest.transform, new Vector3(-60 + (60 * column), -20 * row, 0f));
            button.ButtonSprite.width = 60;
            button.Label.width = 56;
            button.Label.text = monster.name;
            button.SetClickDelegate("MonsterManualDecrement", this, monster.name);
            column++;
            if(column == 3)
            {
                column = 0;
                row++;
            }
        }
        scrollview.verticalScrollBar.value = 0f;
        scrollview.ResetPosition();
    }

    private void MonsterManualIncrement(string monsterName)
    {
        // Gives "monstermanual=increment=<name>" with no fourth part, so the kill count changes by
        // the default of 1.
        Cheat("monstermanual=increment=" + monsterName);
    }

    private void MonsterManualDecrement(string monsterName)
    {
        Cheat("monstermanual=decrement=" + monsterName);
    }

    public void UseCheat(string cheatname)
    {
    }

    /// <summary>
    /// Any current quest is abandoned before the new one is made so two quests are never active at
    /// once.
    /// </summary>
    public void SetQuestActive(string questname)
    {
        if(GameManager.Instance.CurrentQuest != null)
        {
            MasterManager.Instance.AbandonQuest();
        }
        var quest = GameLibrary.Instance.GetQuest(questname);
        // Runs a fresh copy of the library's quest object rather than the library object itself;
        // the name is copied back because Unity's Instantiate adds "(Clone)" to copies, and
        // lookups by quest name would no longer match.
        var qInst = GameObject.Instantiate(quest.gameObject).GetComponent<Quest>();
        qInst.name = quest.name;
        // The copy is stored as CurrentQuest before Startup runs, so anything Startup reads
        // through GameManager already sees it.
        GameManager.Instance.CurrentQuest = qInst;
        GameManager.Instance.CurrentQuest.Startup();
    }

    /// <summary>
    /// Entry point for button click delegates; a non-empty argument makes RedeemCode ignore the
    /// text field.
    /// </summary>
    public void Cheat(string code)
    {
        RedeemCode(code);
    }

    /// <summary>
    /// The four Tapjoy cheats each log a short tag at error level, then call a single Tapjoy SDK or
    /// TapjoyManager method; none of them shows a popup.
    /// </summary>
    public void CheatTapBalance()
    {
        Debug.LogError("Tab B");
        Tapjoy.GetCurrencyBalance();
    }

    public void CheatTapSpend()
    {
        Debug.LogError("Tab S");
        Tapjoy.SpendCurrency(1);
    }

    public void CheatTapGet()
    {
        Debug.LogError("Tab A");
        TapjoyManager.GetContentForStorePlacement();
    }

    public void CheatTabConnect()
    {
        Debug.LogError("Tab C");
        TapjoyManager.ShowContentForStorePlacement();
    }

    /// <summary>
    /// Recursive: prerequisites are marked before the quest itself, so completion is recorded from
    /// the roots of the prerequisite tree up. The markedAsDone check stops repeats when two quests
    /// share a prerequisite and stops endless recursion if prerequisites form a loop.
    /// </summary>
    private void MarkAsDone(Quest quest)
    {
        if(markedAsDone.Contains(quest))
        {
            return;
        }
        markedAsDone.Add(quest);
        if(quest.preRequisites != null && quest.preRequisites.Count > 0)
        {
            quest.preRequisites.ForEach(X =>
            {
                MarkAsDone(X);
            });
        }
        GameManager.Instance.AddQuestCompleted(quest.name);
    }

    /// <summary>
    /// Closes this instance.
    /// </summary>
    public void Close()
    {
        ScreenHelper.Instance.Trigger(PanelStates.Back);
    }

    /// <summary>
    /// With no argument, the code typed into codeField is redeemed.
    /// </summary>
    public void RedeemCode(string redeemcode = "")
    {
        // Choosing between the argument and codeField means buttons and typed codes share one
        // parser and one popup path.
        string assembledcode = codeField.value;
        if(!string.IsNullOrEmpty(redeemcode))
        {
            assembledcode = redeemcode;
        }

        object redeemdata;
        Popup.AlertOptions aoptions = new Popup.AlertOptions();

        // The alert is built by the branch for each result and shown once after the switch; Place
        // returns early, so that result shows no popup at all.
        switch(ParseCheats(assembledcode, out redeemdata))
        {
            case RedeemResult.Gold:
                int gold = (int)redeemdata;
                aoptions.Title(Language.Get("System_Redeem_Success"));
                // The localized message carries an "[X]" placeholder that is filled with the
                // amount; for hardCurrency cheats this is the diamond target, since they also
                // return Gold.
                aoptions.Message(Language.Get("System_Success_Gold").Replace("[X]", gold.ToString()));
            break;
            case RedeemResult.Item:
                Item item = (Item)redeemdata;
                aoptions.Title(Language.Get("System_Redeem_Success"));
                aoptions.Message(Language.GetWithParams("System_Success_Item", item.ItemName()));
                aoptions.ItemSpriteName(item.SpriteName);
            break;
            case RedeemResult.Cheat:
                aoptions.Title(Language.Get("System_Redeem_Success"));
                aoptions.Message("Your cheat has been used, enjoy.");
            break;
            case RedeemResult.ParameterError:
                aoptions.Title("Error");
                aoptions.Message("Cheat has incorrent parameter(s)");
            break;
            case RedeemResult.None:
                aoptions.Title(Language.Get("System_Redeem_Fail"));
                aoptions.Message("The code you entered was invalid, please try again.");
            break;
            case RedeemResult.Place:
                return;
            default:
                aoptions.Title(Language.Get("System_Redeem_Fail"));
                aoptions.Message("The code you entered was invalid, please try again.");
            break;
        }

        PopupAlert.Show(aoptions);
    }

    /// <summary>
    /// None means nothing matched or the arguments were unusable, ParameterError means an unknown
    /// keyword or missing data, and Place means the action was taken and needs no alert.
    /// </summary>
    private enum RedeemResult
    {
        None, Gold, Item, Cheat, ParameterError, Place
    }

    /// <summary>
    /// Runs every cheat. A code without '=' returns None at once. Keywords are checked in order
    /// with a case-insensitive prefix match on the whole code, so a longer keyword must come before
    /// any shorter one that begins it (itemcode before item, gachatest2 before gachatest,
    /// hardCurrency_noui before hardCurrency, newGamepluslevelup before newGameplus). A matched
    /// keyword whose argument isn't handled falls out of the chain to None; an unmatched one
    /// returns ParameterError.
    /// </summary>
    private RedeemResult ParseCheats(string code, out object data)
    {
        data = null;
        // The value set here is replaced by SplitCheat, which always assigns its out parameter.
        string[] split = new string[1];
        if(SplitCheat(code, out split))
        {
            if(Compare(code, "credits"))
            {
                // Only "credits=show" does anything: it starts a copy of the campaign's end quest
                // the same way SetQuestActive does, without abandoning the current quest first.
                if(split[1].Contains("show"))
                {
                    Quest endq = GameManager.Instance.currentCampaign.endQuest;
                    if(endq == null)
                    {
                        Debug.Log("QUEST NOT FOUND");
                        return RedeemResult.ParameterError;
                    }
                    var qInst = GameObject.Instantiate(endq.gameObject).GetComponent<Quest>();
                    qInst.name = endq.name;
                    GameManager.Instance.CurrentQuest = qInst;
                    qInst.Startup();
                    return RedeemResult.Cheat;
                }
            }
            else if(Compare(code, "gold"))
            {
                int gold;
                if(Int32.TryParse(split[1], out gold))
                {
                    // Gold is zeroed before GainGold so the result is the typed amount rather than
                    // an addition to the old balance; for example "gold=500" leaves 500.
                    SaveManager.Instance.SharedSave.Gold = 0;
                    GameManager.Instance.GainGold(gold);
                    data = gold;
                    return RedeemResult.Gold;
                }
            }
            else if(Compare(code, "level"))
            {
                int level;
                if(Int32.TryParse(split[1], out level))
                {
                    // Sets the same level on every entry in players, then writes the characters so
                    // the change outlasts a reload.
                    foreach(var c in GameManager.Instance.players)
                    {
                        c.Value.Level = level;
                    }
                    SaveManager.Instance.SaveCharacters();
                    return RedeemResult.Cheat;
                }
            }
            else if(Compare(code, "place"))
            {
                // The place is matched by exact name, ignoring case; with no match nothing moves,
                // yet Cheat is still returned.
                var place = GameLibrary.Instance.places.Find(X => X.name.ToLower() == split[1].ToLower());
                if(place != null)
                {
                    GameManager.Instance.ChangePlace(place.name, true, false);
                }
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "undone"))
            {
                // Substring match, ignoring case; "all" replaces the matches with every quest. For
                // each quest the whole previousQuest chain is walked back and removed from the
                // completed list too.
                var quests = GameLibrary.Instance.GetAllQuests().FindAll(X => X.name.ToLower().Contains(split[1].ToLower()));
                if(split[1].Equals("all", StringComparison.InvariantCultureIgnoreCase))
                {
                    quests = GameLibrary.Instance.GetAllQuests();
                }
                if(quests.Count < 1)
                {
                    return RedeemResult.None;
                }
                else
                {
                    foreach(var quest in quests)
                    {
                        GameManager.Instance.RemoveQuestCompleted(quest.name);
                        Quest previous = quest.previousQuest;
                        while(previous != null)
                        {
                            GameManager.Instance.RemoveQuestCompleted(previous.name);
                            previous = previous.previousQuest;
                        }
                    }
                    return RedeemResult.Cheat;
                }
            }
            else if(Compare(code, "done"))
            {
                // Null entries are skipped here. "main" replaces the matches with all campaign
                // quests. Every match not yet completed is added.
                var quests = GameLibrary.Instance.GetAllQuests().FindAll(X => X != null && X.name.ToLower().Contains(split[1].ToLower()));
                if(split[1].Equals("main", StringComparison.InvariantCultureIgnoreCase))
                {
                    quests = new List<Quest>(GameLibrary.Instance.GetAllQuests().FindAll(X => X.isCampaignQuest == true));
                }
                if(quests.Count < 1)
                {
                    return RedeemResult.None;
                }
                else
                {
                    quests.ForEach(X =>
                    {
                        if(GameManager.Instance.IsQuestCompleted(X.name) == false)
                        {
                            GameManager.Instance.AddQuestCompleted(X.name);
                        }
                    });
                    // Starting from the first match only, the loop adds each quest that has a
                    // followUp and then steps forward, so the quest at the end of that chain is
                    // not added by this loop.
                    Quest quest = quests[0];
                    while(quest.followUp != null)
                    {
                        GameManager.Instance.AddQuestCompleted(quest.name);
                        quest = quest.followUp;
                    }
                    return RedeemResult.Cheat;
                }
            }
            else if(Compare(code, "skills"))
            {
                // "divide" gives every skill of each player the same share of the unused points, a
                // quarter rounded down: 10 points with 2 used leaves 8, so each skill gains 2; 7
                // unused gives 1 each. The number of skills is not part of the calculation.
                if(split[1].Equals("divide", StringComparison.InvariantCultureIgnoreCase))
                {
                    foreach(var c in GameManager.Instance.players)
                    {
                        var toSpread = c.Value.skillPoints - c.Value.UsedSkillPoints;
                        var spread = toSpread / 4;
                        foreach(var skill in c.Value.skills)
                        {
                            skill.level += spread;
                            toSpread -= spread;
                            // Skills with a permanent effect need their visual created once they
                            // have a level, and removed again when "clear" zeroes them below.
                            if(skill.PermanentEffect && skill.level > 0)
                            {
                                skill.CreatePermanentVisualEffect();
                            }
                        }
                    }
                    SaveManager.Instance.SaveCharacters();
                    return RedeemResult.Cheat;
                }
                else if(split[1].Equals("clear", StringComparison.InvariantCultureIgnoreCase))
                {
                    foreach(var c in GameManager.Instance.players)
                    {
                        foreach(var skill in c.Value.skills)
                        {
                            skill.level = 0;
                            if(skill.PermanentEffect)
                            {
                                skill.RemovePermanentVisualEffect();
                            }
                        }
                    }
                    SaveManager.Instance.SaveCharacters();
                    return RedeemResult.Cheat;
                }
            }
            else if(Compare(code, "health"))
            {
                int health;
                if(int.TryParse(split[1], out health))
                {
                    foreach(var c in GameManager.Instance.players)
                    {
                        // The argument is a percentage of each player's maximum, rounded down:
                        // "health=50" with maxHP 37 gives FloorToInt(18.5), so 18. Input that
                        // doesn't parse changes nothing but still returns Cheat.
                        c.Value.SetHealth(Mathf.FloorToInt(c.Value.maxHP * (health / 100f)), true);
                    }
                }
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "energy"))
            {
                int energy;
                if(int.TryParse(split[1], out energy))
                {
                    foreach(var c in GameManager.Instance.players)
                    {
                        // Same percentage rule as health, applied to maxMP through SetMana.
                        c.Value.SetMana(Mathf.FloorToInt(c.Value.maxMP * (energy / 100f)), true);
                    }
                }
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "encounters"))
            {
                if(split[1].Equals("clear", StringComparison.InvariantCultureIgnoreCase))
                {
                    SaveManager.Instance.CampaignSave.SecretEncountersCompleted.Clear();
                }
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "itemcode"))
            {
                // The argument goes to SaveManager.StringToItem, which yields both the item and
                // the amount; an item that can't be resolved is silently skipped.
                String itemname = split[1];
                int amount = 1;
                Item item = SaveManager.Instance.StringToItem(itemname, out amount);
                if(item != null)
                {
                    GameManager.Instance.AddItemToInventory(item, amount);
                    StatsCenter.PartyGainedNewItem(item, amount);
                }
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "item"))
            {
                String itemName = split[1];
                // Finds the first library item whose name begins with the argument, ignoring case,
                // since Compare is a prefix test. A third part sets the amount; if it doesn't
                // parse, TryParse leaves amount at 0.
                Item item = GameLibrary.Instance.items.Find(X => Compare(X.name, itemName));
                int amount = 1;
                if(split.Length > 2)
                {
                    Int32.TryParse(split[2], out amount);
                }
                if(item != null)
                {
                    GameManager.Instance.AddItemToInventory(item, amount);
                    StatsCenter.PartyGainedNewItem(item, amount);
                }
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "dice"))
            {
                String dicerolls = split[1];
                // Unlike the TryParse branches, int.Parse throws FormatException on non-numeric
                // input, and nothing here catches it.
                MasterManager.Instance.cheatRolls = int.Parse(dicerolls);
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "timescale"))
            {
                String timeScale = split[1];
                // float.Parse also throws on bad input, and it reads the text using the current
                // culture's decimal separator.
                Time.timeScale = float.Parse(timeScale);
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "chairs"))
            {
                int num;
                // The number only has to parse; its value is not passed on, and the call always
                // enables the chairs.
                if(Int32.TryParse(split[1], out num))
                {
                    GameManager.Instance.EnableAvailableChairs(true);
                }
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "daily"))
            {
                if(Compare(split[1], "clear"))
                {
                    // Clearing the list and putting both check times at DateTime.MinValue lets the
                    // next daily check treat the challenges as never fetched.
                    SaveManager.Instance.SharedSave.ActiveDailyChallenges = null;
                    SaveManager.Instance.SharedSave.FirstDailyChallengeCheck = DateTime.MinValue;
                    SaveManager.Instance.SharedSave.LastDailyChallengeCheck = DateTime.MinValue;
                }
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "xp"))
            {
                int xp;
                if(Int32.TryParse(split[1], out xp))
                {
                    // Unlike level, health and energy, which use players, this goes through
                    // allPlayers, and it doesn't save afterwards.
                    foreach(var c in GameManager.Instance.allPlayers)
                    {
                        c.GainExp(xp);
                    }
                }
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "targetquest"))
            {
                // Takes the first quest whose name contains the argument, then marks it and all
                // its prerequisites done through MarkAsDone.
                var quest = GameLibrary.Instance.GetAllQuests().Find(X => X.name.ToLower().Contains(split[1].ToLower()));
                if(quest == null)
                {
                    return RedeemResult.None;
                }
                markedAsDone.Clear();
                MarkAsDone(quest);
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "achievements"))
            {
                if(Compare(split[1], "show"))
                {
                    Social.Active.ShowAchievementsUI();
                }
                else if(Compare(split[1], "clearsteam"))
                {
                    // ResetAllStats(true) clears the user's Steam stats and their achievements as
                    // well; the leaderboards branch below makes the same call.
                    SteamUserStats.ResetAllStats(true);
                }
                else if(Compare(split[1], "clearsaves"))
                {
                    // The shared save's progress is always cleared; the campaign save's only when
                    // a campaign is loaded.
                    SaveManager.Instance.SharedSave.Achievements.Progress.Clear();
                    if(SaveManager.Instance.CampaignSave != null)
                    {
                        SaveManager.Instance.CampaignSave.Achievements.Progress.Clear();
                    }
                }
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "leaderboards"))
            {
                if(Compare(split[1], "show"))
                {
                    Social.Active.ShowLeaderboardUI();
                }
                else if(Compare(split[1], "clearsteam"))
                {
                    SteamUserStats.ResetAllStats(true);
                }
                return RedeemResult.Cheat;
            }
            else if(Compare(code, "dmm"))
            {
                if(Compare(split[1], "clear"))
                {
                    // Both unlock lists are cleared and both saves are written straight away so
                    // the reset survives a restart.
                    SaveManager.Instance.SharedSave.MagazineContentUnlocked.Clear();
                    if(SaveManager.Instance.CampaignSave != null)
                    {
                        SaveManager.Instance.CampaignSave.MagazineContentProvisioned.Clear();
                    }
                    SaveManager.Instance.SaveSharedToDisk();
                    SaveManager.Instance.SaveCampaignToDisk();
                    return RedeemResult.Cheat;
                }
                else if(Compare(split[1], "expansion1"))
                {
                    // The expansion magazine is found by its first content entry; it is unlocked
                    // in GameManager and on the magazine object itself, then both saves are
                    // written.
                    var mag = ScreenHelper.Instance.GetScreen<MagazineScreen>("Panel-Magazine").GetMagazines().Find(X => X.content[0] == "expansion001");
                    if(mag != null)
                    {
                        GameManager.Instance.AddMagazineContentUnlocked(mag.id);
                        mag.Unlocked();
                    }
                    SaveManager.Instance.SaveSharedToDisk();
                    SaveManager.Instance.SaveCampaignToDisk();
                    return RedeemResult.Cheat;
                }
            }
            else if(Compare(code, "monstermanual"))
            {
                if(Compare(split[1], "clear"))
                {
                    ScreenHelper.Instance.GetScreen<MonsterManualScreen>("Panel-MonsterManual").ResetMonsterManual();
                    return RedeemResult.Cheat;
                }
                else if(Compare(split[1], "all"))
                {
                    foreach(var monster in GameLibrary.Instance.monstersTypes)
                    {
                        // Each monster type gets 250 kills added.
                        MonsterManual.Instance.IncrementKillCountCheat(monster, 250);
                    }
                    return RedeemResult.Cheat;
                }
                else if(Compare(split[1], "increment"))
                {
                    // Expects "monstermanual=<increment|decrement>=<monster>[=count]"; the count
                    // defaults to 1 and is parsed with int.Parse, which throws on non-numeric
                    // text.
                    MonsterManual.Instance.IncrementKillCountCheat(GameLibrary.Instance.GetMonster(split[2]), split.Length > 3 ? int.Parse(split[3]) : 1);
                    return RedeemResult.Cheat;
                }
                else if(Compare(split[1], "decrement"))
                {
                    MonsterManual.Instance.DecrementKillCountCheat(GameLibrary.Instance.GetMonster(split[2]), split.Length > 3 ? int.Parse(split[3]) : 1);
                    return RedeemResult.Cheat;
                }
            }
            else if (Compare(code, "goodies"))
            {
                if (Compare(split[1], "clear"))
                {
                    // The shop window is reset before its saved goodie data is cleared, then the
                    // shared save is written.
                    ScreenHelper.Instance.GetScreen<GoodieShopScreen>("Panel-GoodieShop").ResetWindow();
                    SaveManager.Instance.SharedSave.Goodies.ActiveGoodies.Clear();
                    SaveManager.Instance.SharedSave.Goodies.UnlockedGoodies.Clear();
                    SaveManager.Instance.SharedSave.Goodies.GoodieLevels.Clear();
                    SaveManager.Instance.SaveSharedToDisk();
                    return RedeemResult.Cheat;
                }
            }
            else if (Compare(code, "cloud"))
            {
                if (Compare(split[1], "clear"))
                {
                    ParadoxAccountManager.Instance.DeleteCloudSave();
                    return RedeemResult.Cheat;
                }
            }
            else if (Compare(code, "searches"))
            {
                if (Compare(split[1], "clear"))
                {
                    // Unlike the recipes branch, searches and visitedplaces clear campaign data
                    // without writing it to disk here.
                    SaveManager.Instance.CampaignSave.CluesFound.Clear();
                    SaveManager.Instance.CampaignSave.SecretsFound.Clear();
                    return RedeemResult.Cheat;
                }
            }
            else if (Compare(code, "recipes"))
            {
                if (Compare(split[1], "clear"))
                {
                    SaveManager.Instance.CampaignSave.UnlockedRecipes.Clear();
                    SaveManager.Instance.SaveCampaignToDisk();                    
                    return RedeemResult.Cheat;
                }
            }
            else if (Compare(code, "visitedplaces"))
            {
                if (Compare(split[1], "clear"))
                {
                    SaveManager.Instance.CampaignSave.PlacesVisited.Clear();
                    return RedeemResult.Cheat;
                }
            }
            else if (Compare(code, "copy"))
            {
                SaveManager.Instance.CreateFalseSaves();
                return RedeemResult.Cheat;
            }
            else if (Compare(code, "ratereset"))
            {
                // Removes the named limit entries and every entry with the listed prefixes, so the
                // rating, review and share popups count as never shown.
                SaveManager.Instance.SharedSave.Limits.Remove("RatePopUp");
                SaveManager.Instance.SharedSave.Limits.RemoveAll(x => x.StartsWith("RatePopUp_"));

                //Review popup
                SaveManager.Instance.SharedSave.Limits.Remove("rewiew_high");
                SaveManager.Instance.SharedSave.Limits.Remove("rewiew_low");
                    
                //Feedback popup
                SaveManager.Instance.SharedSave.Limits.RemoveAll(x => x.StartsWith("share_later_"));
                SaveManager.Instance.SharedSave.Limits.RemoveAll(x => x.StartsWith("initial_share_"));

                return RedeemResult.Cheat;
            }
            else if (Compare (code, "resetflow"))
            {
                SaveManager.Instance.SharedSave.IsAccountReset = false;
                return RedeemResult.Cheat;
            }
            else if (Compare(code, "dlcpopup"))
            {
                Helper.RemindForDlc();
                // Returns Place only so RedeemCode skips its alert, since RemindForDlc handles
                // what the player sees.
                return RedeemResult.Place;
            }
            else if (Compare(code, "timerresetdlcpopup"))
            {
                Helper.ResetLastExpPopup();
                return RedeemResult.Cheat;
            }
            else if (Compare(code, "resetdlcpopup"))
            {
                // Zeroes the three PlayerPrefs flags that record whether each expansion popup has
                // been shown.
                PlayerPrefs.SetInt("exp1PopupShown", 0);
                PlayerPrefs.SetInt("exp2PopupShown", 0);
                PlayerPrefs.SetInt("exp3PopupShown", 0);
                return RedeemResult.Cheat;
            }
            else if (Compare(code, "newGamepluslevelup"))
            {
                // Increments the campaign's NewGamePlus counter; newGameplus only marks it as
                // available and newGameSetZero resets the counter.
                SaveManager.Instance.CampaignSave.NewGamePlus++;
                return RedeemResult.Cheat;
            }
            else if (Compare(code, "newGameplus"))
            {
                SaveManager.Instance.CampaignSave.NewGamePlusAvailable = true;
                return RedeemResult.Cheat;
            }
            else if (Compare(code, "newGameSetZero"))
            {
                SaveManager.Instance.CampaignSave.NewGamePlus = 0;
                return RedeemResult.Cheat;
            }
            else if (Compare(code, "vipreset"))
            {
                GameSparksManager.RemoveVIPRewards();
                VIPLocalCache.RemoveItemsFromSave();
                return RedeemResult.Cheat;
            }
            else if (Compare(code, "gachatest2"))
            {
                // Sends a local notification directly, 60 units after now, built from the gacha id
                // and localized text; the enabled flag read from the config is not used in the
                // call.
                int id = LocalNotifications.GachaFreerollId;
                string title = Language.Get("LocalNotification_Gacha_Title", "Interface");
                string message = Language.Get("LocalNotification_Gacha_Message", "Interface");

                bool enabled = false;
                GameSparksManager.TryGetConfigValue("LocalNotifications_Gacha_Enabled", out enabled);

                LocalNotification.SendNotification(id, 60, title, message, new Color32(185, 50, 0, 255), true, true, true, "app_icon", LocalNotification.NotificationExecuteMode.Inexact);
                return RedeemResult.Cheat;
            }
            else if (Compare(code, "gachatest"))
            {                
                // Goes through LocalNotifications with 60 as the first argument, while gachatest2
                // above builds the notification by hand.
                LocalNotifications.UpdateGachaFreerollNotification(60, false, true);
                return RedeemResult.Cheat;
            }
            else if (Compare(code, "hardCurrency_noui"))
            {
                int gold;
                // Brings the server balance to the target by the difference: holding 30 and asking
                // for 100 gains 70, asking for 10 uses 20. Equal values take the else branch with
                // a difference of 0.
                if (Int32.TryParse(split[1], out gold))
                {
                    if (gold > SaveManager.Instance.SharedSave.HardCurrency)
                    {
                        GameSparksManager.GainDiamonds(gold - SaveManager.Instance.SharedSave.HardCurrency, "cheat", false, null);
                    }
                    else
                    {
                        GameSparksManager.UseDiamonds(SaveManager.Instance.SharedSave.HardCurrency - gold, "cheat", x => { });
                    }
                    data = gold;
                    return RedeemResult.Gold;
                }
                return RedeemResult.Cheat;
            }
            else if (Compare(code, "hardCurrency"))
            {
                int gold;
                if (Int32.TryParse(split[1], out gold))
                {
                    if(gold > SaveManager.Instance.SharedSave.HardCurrency)
                    {
                        GameSparksManager.GainDiamonds(gold - SaveManager.Instance.SharedSave.HardCurrency, "cheat", false, null);
                    }
                    else
                    {
                        GameSparksManager.UseDiamonds(SaveManager.Instance.SharedSave.HardCurrency - gold, "cheat", x => { });
                    }
                    // After the same server sync, the local balance is zeroed and set to the
                    // target through GainHardCurrency; the _noui variant above leaves that local
                    // step out.
                    SaveManager.Instance.SharedSave.HardCurrency = 0;
                    GameManager.Instance.GainHardCurrency(gold);
                    data = gold;
                    return RedeemResult.Gold;
                }
                return RedeemResult.Cheat;
            }
            else if (Compare(code, "privacyReset"))
            {
                // Drops the acceptance flag and every recorded policy version, so the privacy
                // prompt counts as never answered.
                SaveManager.Instance.SharedSave.Limits.RemoveAll(x => x == "privacy_accepted");
                SaveManager.Instance.SharedSave.Limits.RemoveAll(x => x.StartsWith("lastPrivacyVersion_"));
                return RedeemResult.Cheat;
            }
            else if (Compare(code, "localAccountRemove"))
            {
                if(PlayerPrefs.HasKey("AccountData"))
                {
                    PlayerPrefs.DeleteKey("AccountData");
                    // PlayerPrefs.Save writes the deletion out now, and the shared save is marked
                    // as having no account set.
                    PlayerPrefs.Save();
                }
                SaveManager.Instance.SharedSave.ParadoxAccount.AccountSet = false;
                return RedeemResult.Cheat;
            }
            else
            {
                return RedeemResult.ParameterError;
            }
        }
        return RedeemResult.None;
    }

    /// <summary>
    /// Case-insensitive prefix test, null-safe: "GOLD=5" matches "gold". Callers pass the whole
    /// code string, not the split keyword, so any code beginning with a keyword matches it.
    /// </summary>
    private bool Compare(string code, string keyword)
    {
        return code != null && code.StartsWith(keyword, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Splits on every '=' and reports success only when there are at least two parts: "gold=100"
    /// gives {"gold","100"} and true, while "gold" or null gives false.
    /// </summary>
    private bool SplitCheat(string code, out string[] split)
    {
        split = new string[1];
        if(code != null)
        {
            split = code.Split('=');
        }
        return split.Length > 1;
    }
}
