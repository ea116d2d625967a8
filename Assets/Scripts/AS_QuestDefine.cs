/*
 * Loads a quest definition from a JSON file and turns it into a concrete, randomly rolled quest in
 * the AS_QuestPrediction singleton, then collects every enemy and egg ID the quest could produce.
 * AS_QuestDefineTable is a persistent singleton component. Its public calls start a coroutine that
 * reads the file with WWW under a timeout and parses it through the Parse helpers into quest. It
 * then calls GeneratePrediction and GenerateDropList in that order and, when a battle object is
 * given, starts the battle. Every weighted pick compares a random roll against the running
 * accumulatedRate totals that parsing builds in file order.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

using UnityEngine;

[System.Serializable]
public class AS_QuestDefine
{
    public int ID;
    public int stamina;
    public int BGID;
    
    public string BGM = string.Empty;
    public string bossBGM = string.Empty;
    public int exBossBGM;
    
    public int maxSection;
    public AS_QuestDrop drop;
    
    /// <summary>
    /// Quest-wide fallback enemies; each accumulatedRate is the running total of rates in file
    /// order, so the last entry holds the sum.
    /// </summary>
    public List<AS_QuestEnemyDefine> enemyPool = new List<AS_QuestEnemyDefine>();
    
    public List<AS_QuestSectionDefine> sectionList = new List<AS_QuestSectionDefine>();
    
    /// <summary>
    /// Candidates that replace any section flagged random; each has a running accumulatedRate, and
    /// count caps how often it can be picked per prediction, with 0 meaning no cap.
    /// </summary>
    public List<AS_QuestSectionDefine> sectionPool = new List<AS_QuestSectionDefine>();
    
    /// <summary>
    /// Filled by GenerateDropList with enemy IDs and egg IDs, with no duplicates, in the order they
    /// are first met.
    /// </summary>
    public List<int> debugDropIDList = new List<int>();
    
    
    public AS_QuestDefine()
    {
    }
    
    public void GeneratePrediction()
    {
        InternalGeneratePrediction();
    }
    
    private void InternalGeneratePrediction()
    {
        //Clear exiting prediction
        AS_QuestPrediction prediction = AS_QuestPrediction.Instance;
        // loaded stays false while the singleton is rebuilt and becomes true only after every
        // section is added, so readers can tell a half-built prediction.
        prediction.Reset();
        prediction.loaded = false;
        
        prediction.ID = ID;
        prediction.BGID = BGID;
        prediction.BGM = BGM;
        prediction.bossBGM = bossBGM;
        prediction.exBossBGM = exBossBGM;
        
        prediction.maxSection = maxSection;
        
        // Quests missing from the info table get an empty reward rather than null.
        if (AS_QuestInfoTable.Instance.questMap.ContainsKey(ID))
        {
            prediction.reward = AS_QuestInfoTable.Instance.questMap[ID].reward;
        }
        else
        {
            prediction.reward = new AS_QuestReward();
        }
        
        prediction.drop = drop;
        
        prediction.sectionList.Clear();
        
        // Counts picks per sectionPool entry, by index, across all sections of this quest, so a
        // pool entry's count limit applies to the whole quest, not per section.
        int[] sectionArray = new int[sectionPool.Count];
        foreach (AS_QuestSectionDefine s in sectionList)
        {
            AS_QuestSectionDefine finalSection = s;
            
            if (s.isRandom)
            {
                // The roll picks the first pool entry that still has room and whose running total
                // reaches it. With rates 30 and 50 (totals 30 and 80), a roll of 45 picks the
                // second entry. A roll of 90 picks none, so the listed section s is kept. An entry
                // that has used up its count is skipped, so a roll under its total falls through
                // to the next entry.
                float rate = UnityEngine.Random.Range(0.0f, 100.0f);
                
                for (int i = 0; i < sectionPool.Count; ++i)
                {
                    if (sectionPool[i].count == 0 || sectionArray[i] < sectionPool[i].count)
                    {
                        if (rate <= sectionPool[i].accumulatedRate)
                        {
                            finalSection = sectionPool[i];
                            sectionArray[i]++;
                            break;
                        }
                    }
                }

            }

            AS_QuestSection section = new AS_QuestSection();
            
            
            // Each terrain state definition is copied into a fresh launcher, so the prediction
            // does not share these objects with the definition.
            foreach(AS_QuestTerrainStateDefine ts in finalSection.terrainStateList)
            {
                AS_TerrainStateLauncher launcher = new AS_TerrainStateLauncher();
                launcher.ID = ts.ID;
                launcher.startTurn = ts.startTurn;
                launcher.isRepeat = ts.isRepeat;
                launcher.coolDown = ts.coolDown;
                section.terrainStateLauncher.Add(launcher);
            }
            
            
            //Enemy
            int enemyCount = UnityEngine.Random.Range(finalSection.minEnemy, finalSection.maxEnemy + 1);
            
            // Per-section pick counters, parallel to enemyList; they stay null when the list is
            // empty, and in that case the branch that reads them is skipped.
            int[] enemyArray = null;
            if (finalSection.enemyList.Count > 0)
            {
                enemyArray = new int[finalSection.enemyList.Count];
            }
            
            for (int j = 0; j < enemyCount; ++j)
            {
                // Zero means no pick yet; the fallback below and the final check both test for it.
                int enemyID = 0;
                int level = 0;
                int enemyPos = 0;
                int motherCharID = 0;
                
                if (finalSection.enemyList.Count > 0)
                {
                    // Same weighted roll as for sections. If the roll exceeds every running total,
                    // or the matching entries have reached their counts, nothing is picked and the
                    // pool fallback is tried.
                    float rate = UnityEngine.Random.Range(0.0f, 100.0f);
                    for (int i = 0; i < finalSection.enemyList.Count; ++i)
                    {
                        if (finalSection.enemyList[i].count == 0 || enemyArray[i] < finalSection.enemyList[i].count)
                        {
                            if (rate <= finalSection.enemyList[i].accumulatedRate)
                            {
                                enemyID = finalSection.enemyList[i].ID;
                                level = finalSection.enemyList[i].level;
                                enemyPos = finalSection.enemyList[i].pos;
                                motherCharID = finalSection.enemyList[i].motherCharID;
                                enemyArray[i]++;
                                break;
                            }
                        }
                    }
                }

                // Fallback to the quest-wide enemyPool, scaled to its own total so a pick always
                // lands. It is skipped when enemyPool is empty. Pool enemies keep pos and
                // motherCharID at 0.
                if ((enemyID <= 0 || level <= 0) && enemyPool.Count > 0)
                {
                    // With pool rates 10 and 30 (totals 10 and 40), the roll falls in 0 to 40, so
                    // 25 picks the second entry; pool entries have no count limit here.
                    float maxRate = enemyPool[enemyPool.Count - 1].accumulatedRate;
                    float rate = UnityEngine.Random.Range(0.0f, maxRate);
                    
                    for (int i = 0; i < enemyPool.Count; ++i)
                    {
                        if (rate <= enemyPool[i].accumulatedRate)
                        {
                            enemyID = enemyPool[i].ID;
                            level = enemyPool[i].level;
                            break;
                        }
                    }
                }

                // Slots where neither roll produced a valid enemy are dropped, so a section can
                // hold fewer enemies than enemyCount.
                if (enemyID > 0 && level > 0)
                {
                    AS_EnemyConfig enemy = new AS_EnemyConfig();
                    enemy.ID = enemyID;
                    enemy.level = level;
                    enemy.pos = enemyPos;
                    enemy.motherCharID = motherCharID;
                    enemy.deadDrop = null;
                    
                    section.enemyList.Add(enemy);
                }
            }
            
            // totalEgg is shared by reference across this section's drop rolls, so only one enemy
            // per section can get an egg; it restarts at zero for each section.
            int totalEgg = 0;
            int enemyCount2 = section.enemyList.Count;
            // The drop rolls start at a random index and wrap around. With 3 enemies and starting
            // 1, the order is 1, 2, 0, so the first enemy in the list does not always get the
            // first chance at the egg. With no enemies, neither loop runs.
            int starting = UnityEngine.Random.Range(0, enemyCount2);
            for (int j = starting; j < enemyCount2; ++j)
            {
                AS_EnemyConfig enemy = section.enemyList[j];
                enemy.deadDrop = GenerateDeadDrop(enemy.ID, enemy.level, ref totalEgg);
            }
            for (int j = starting - 1; j >= 0; --j)
            {
                AS_EnemyConfig enemy = section.enemyList[j];
                enemy.deadDrop = GenerateDeadDrop(enemy.ID, enemy.level, ref totalEgg);
            }
            
            prediction.sectionList.Add(section);
        }
        
        prediction.loaded = true;
    }
    
    /// <summary>
    /// Rolls one drop for an enemy of the given ID and level. It returns an empty result when the
    /// enemy table has no entry or the entry has no deadDrop.
    /// </summary>
    private AS_DeadDropResult GenerateDeadDrop(int charID, int level, ref int totalEgg)
    {
        AS_DeadDropResult r = new AS_DeadDropResult();
        
        AS_EnemyDefine enemyDefine = AS_EnemyTable.Instance.GetEnemyDefine(charID, level);
        if (enemyDefine != null)
        {
            if (enemyDefine.deadDrop == null)
            {
                return r;
            }
            
            // One roll in 0 to 100 is checked against the rateTable entries in item, treasure, egg
            // order, so each entry works as an upper bound above the one before. With ascending
            // values 10, 30 and 50, a roll of 5 gives the item, 20 gives the treasure, 40 gives
            // the egg and 60 gives nothing.
            float rate = UnityEngine.Random.Range(0.0f, 100.0f);
            
            if (rate <= enemyDefine.deadDrop.rateTable[AS_DeadDropDefine.ITEM_INDEX])
            {
                r.itemID = enemyDefine.deadDrop.itemID;
                r.itemCount = enemyDefine.deadDrop.itemCount;
            }
            else if (rate <= enemyDefine.deadDrop.rateTable[AS_DeadDropDefine.TREASURE_INDEX])
            {
                r.treasure = enemyDefine.deadDrop.treasureID;
            }
            else if (rate <= enemyDefine.deadDrop.rateTable[AS_DeadDropDefine.EGG_INDEX] && totalEgg <= 0)
            {
                r.eggID = enemyDefine.deadDrop.eggID;
                r.eggLevel = enemyDefine.deadDrop.eggLevel;
                r.eggSync = enemyDefine.deadDrop.eggSync;
                
                totalEgg++;
            }
        }
        
        return r;
    }
    
    public void GenerateDropList()
    {
        InternalGenerateDropList();
    }
    
    /// <summary>
    /// Walks enemyPool, sectionList and sectionPool so that every enemy that can appear is covered,
    /// whatever the random rolls would choose. Enemy IDs and egg IDs share one list, so an egg ID
    /// equal to an enemy ID is stored only once.
    /// </summary>
    private void InternalGenerateDropList()
    {
        // Cleared first so repeated calls do not build on the last result.
        debugDropIDList.Clear();
        for (int i = 0; i < enemyPool.Count; ++i)
        {
            int enemyID = enemyPool[i].ID;
            int level = enemyPool[i].level;
            
            if(!debugDropIDList.Contains(enemyID)) {
            	debugDropIDList.Add(enemyID);
            }

            // Check egg
            AS_EnemyDefine enemyDefine = AS_EnemyTable.Instance.GetEnemyDefine(enemyID, level);
            if (enemyDefine != null && enemyDefine.deadDrop != null && enemyDefine.deadDrop.eggID != 0
                && !debugDropIDList.Contains(enemyDefine.deadDrop.eggID))
            {
                debugDropIDList.Add(enemyDefine.deadDrop.eggID);
            }
        }
        
        foreach (AS_QuestSectionDefine s in sectionList)
        {
            for (int j = 0; j < s.enemyList.Count; ++j)
            {
                int enemyID = s.enemyList[j].ID;
                int level = s.enemyList[j].level;
                
                if(!debugDropIDList.Contains(enemyID)) {
                    debugDropIDList.Add(enemyID);
                }
                
                // Check egg
                AS_EnemyDefine enemyDefine = AS_EnemyTable.Instance.GetEnemyDefine(enemyID, level);
                if (enemyDefine != null && enemyDefine.deadDrop != null && enemyDefine.deadDrop.eggID != 0
                    && !debugDropIDList.Contains(enemyDefine.deadDrop.eggID))
                {
                    debugDropIDList.Add(enemyDefine.deadDrop.eggID);
                }
            }
        }
        
        foreach (AS_QuestSectionDefine s in sectionPool)
        {
            for (int j = 0; j < s.enemyList.Count; ++j)
            {
                int enemyID = s.enemyList[j].ID;
                int level = s.enemyList[j].level;
                
                if(!debugDropIDList.Contains(enemyID)) {
                	debugDropIDList.Add(enemyID);
                }
                
                // Check egg
                AS_EnemyDefine enemyDefine = AS_EnemyTable.Instance.GetEnemyDefine(enemyID, level);
                if (enemyDefine != null && enemyDefine.deadDrop != null && enemyDefine.deadDrop.eggID != 0
                    && !debugDropIDList.Contains(enemyDefine.deadDrop.eggID))
                {
                    debugDropIDList.Add(enemyDefine.deadDrop.eggID);
                }
            }
        }
    }
    
}


/// <summary>
/// Scene singleton that keeps the last parsed quest and drives loading and generation through
/// coroutines.
/// </summary>
public class AS_QuestDefineTable : MonoBehaviour
{
    private static AS_QuestDefineTable instance;
    
    public AS_QuestDefine quest;
    
    public bool loaded;
    
    
    /// <summary>
    /// Uses an existing component in the scene if there is one, otherwise creates a new object.
    /// AddComponent runs Awake at once; instance is still null then, so Awake adopts the new
    /// component and marks it to persist.
    /// </summary>
    public static AS_QuestDefineTable Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (AS_QuestDefineTable)FindObjectOfType(typeof(AS_QuestDefineTable));
                if (instance == null)
                {
                    GameObject go = new GameObject();
                    go.name = "QuestDefineTable";
                    instance = (AS_QuestDefineTable)go.AddComponent(typeof(AS_QuestDefineTable));
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// A second copy destroys its own object and returns before Init; the surviving copy persists
    /// across scene loads.
    /// </summary>
    private void Awake()
    {
        // make sure only one copy exists
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            
            return;
        }
        
        DontDestroyOnLoad(gameObject);
        instance = this;
        
        this.Init();
    }

    private void Start()
    {
    }

    private void Init()
    {
    }


    /// <summary>
    /// Keys are matched without regard to case, and unknown keys are ignored. A missing key leaves
    /// its field at the default, and the int casts truncate, so 2.9 becomes 2.
    /// </summary>
    private AS_QuestEnemyDefine ParseEnemyJSONObject(JSONObject jsonObject)
    {
        AS_QuestEnemyDefine r = new AS_QuestEnemyDefine();

        foreach (var r0 in jsonObject)
        {
            if (string.Compare(r0.Key, "id", true) == 0)
            {
                r.ID = (int) r0.Value.Number;
            }
            else if (string.Compare(r0.Key, "level", true) == 0)
            {
                r.level = (int) r0.Value.Number;
            }
            else if (string.Compare(r0.Key, "rate", true) == 0)
            {
                r.rate = (float) r0.Value.Number;
            }
            else if (string.Compare(r0.Key, "count", true) == 0)
            {
                r.count = (int) r0.Value.Number;
            }
            else if (string.Compare(r0.Key, "motherCharID", true) == 0)
            {
                r.motherCharID = (int) r0.Value.Number;
            }
            else if (string.Compare(r0.Key, "pos", true) == 0)
            {
                r.pos = (int) r0.Value.Number;
            }
        }
        
        return r;
    }

    private AS_QuestTerrainStateDefine ParseTerrainStateJSONObject(JSONObject jsonObject)
    {
        AS_QuestTerrainStateDefine ts = new AS_QuestTerrainStateDefine();

        foreach (var o in jsonObject)
        {
            if (string.Compare(o.Key, "id", true) == 0)
            {
                ts.ID = (int) o.Value.Number;
            }
            else if (string.Compare(o.Key, "startTurn", true) == 0)
            {
                ts.startTurn = (int) o.Value.Number;
            }
            else if (string.Compare(o.Key, "repeat", true) == 0)
            {
                // Any nonzero number counts as true.
                ts.isRepeat = ((int) o.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(o.Key, "coolDown", true) == 0)
            {
                ts.coolDown = (int) o.Value.Number;
            }
        }
        
        return ts;
    }

    private AS_ItemDrop ParseItemDropJSONObject(JSONObject jsonObject)
    {
        AS_ItemDrop r = new AS_ItemDrop();

        foreach (var r0 in jsonObject)
        {
            if (string.Compare(r0.Key, "id", true) == 0)
            {
                r.itemID = (int) r0.Value.Number;
            }
            else if (string.Compare(r0.Key, "count", true) == 0)
            {
                r.count = (int) r0.Value.Number;
            }
            else if (string.Compare(r0.Key, "rate", true) == 0)
            {
                r.rate = (float)r0.Value.Number;
            }
        }
        
        return r;
    }

    /// <summary>
    /// Builds the section's enemyList running totals in file order; the section's own
    /// accumulatedRate is left for the caller to set.
    /// </summary>
    private AS_QuestSectionDefine ParseSectionJSONObject(JSONObject jsonObject)
    {
        AS_QuestSectionDefine section = new AS_QuestSectionDefine();

        foreach (var r2 in jsonObject)
        {
            if (string.Compare(r2.Key, "min", true) == 0)
            {
                section.minEnemy = (int) r2.Value.Number;
            }
            else if (string.Compare(r2.Key, "max", true) == 0)
            {
                section.maxEnemy = (int) r2.Value.Number;
            }
            else if (string.Compare(r2.Key, "random", true) == 0)
            {
                section.isRandom = ((int) r2.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(r2.Key, "rate", true) == 0)
            {
                section.rate = (float) r2.Value.Number;
            }
            else if (string.Compare(r2.Key, "count", true) == 0)
            {
                section.count = (int) r2.Value.Number;
            }
            else if (string.Compare(r2.Key, "enemy", true) == 0)
            {
                if (r2.Value.Type == Boomlagoon.JSON.JSONValueType.Array)
                {
                    float accumulatedRate = 0.0f;
                    foreach (var v0 in r2.Value.Array)
                    {
                        if (v0.Type == Boomlagoon.JSON.JSONValueType.Object)
                        {
                            AS_QuestEnemyDefine enemy = ParseEnemyJSONObject(v0.Obj);
                            // Rates 20, 30 and 50 give accumulated totals of 20, 50 and 100.
                            enemy.accumulatedRate = accumulatedRate + enemy.rate;
                            
                            accumulatedRate = enemy.accumulatedRate;
                            
                            section.enemyList.Add(enemy);
                        }
                    }
                }
            }
            else if (string.Compare(r2.Key, "terrainState", true) == 0)
            {
                if (r2.Value.Type == Boomlagoon.JSON.JSONValueType.Array)
                {
                    foreach (var v0 in r2.Value.Array)
                    {
                        if (v0.Type == Boomlagoon.JSON.JSONValueType.Object)
                        {
                            AS_QuestTerrainStateDefine ts = ParseTerrainStateJSONObject(v0.Obj);
                            
                            section.terrainStateList.Add(ts);
                        }
                    }
                }
            }
        }

        return section;
    }

    /// <summary>
    /// The ID and stamina come from the arguments, not the JSON; they are assigned after the loop.
    /// </summary>
    private AS_QuestDefine ParseQuestJSONObject(JSONObject jsonObject, int questID, int stamina)
    {
        AS_QuestDefine q = new AS_QuestDefine();

        foreach (var r2 in jsonObject)
        {
            if (string.Compare(r2.Key, "bg", true) == 0)
            {
                q.BGID = (int) r2.Value.Number;
            }
            else if (string.Compare(r2.Key, "BGM", true) == 0)
            {
                q.BGM = r2.Value.Str;
            }
            else if (string.Compare(r2.Key, "bossBGM", true) == 0)
            {
                q.bossBGM = r2.Value.Str;
            }
            else if (string.Compare(r2.Key, "exBossBGM", true) == 0)
            {
                q.exBossBGM = (int) r2.Value.Number;
            }
            else if (string.Compare(r2.Key, "maxSection", true) == 0)
            {
                q.maxSection = (int) r2.Value.Number;
            }
            else if (string.Compare(r2.Key, "drop", true) == 0)
            {
                // Obj is read here without the type check the array branches use.
                q.drop = ParseQuestDropJSONObject(r2.Value.Obj);
            }
            else if (string.Compare(r2.Key, "enemyPool", true) == 0)
            {
                if (r2.Value.Type == Boomlagoon.JSON.JSONValueType.Array)
                {
                    float accumulatedRate = 0.0f;
                    foreach (var v0 in r2.Value.Array)
                    {
                        if (v0.Type == Boomlagoon.JSON.JSONValueType.Object)
                        {
                            AS_QuestEnemyDefine enemy = ParseEnemyJSONObject(v0.Obj);
                            enemy.accumulatedRate = accumulatedRate + enemy.rate;
                            
                            accumulatedRate = enemy.accumulatedRate;
                            
                            q.enemyPool.Add(enemy);
                        }
                    }
                }
            }
            else if (string.Compare(r2.Key, "section", true) == 0)
            {
                if (r2.Value.Type == Boomlagoon.JSON.JSONValueType.Array)
                {
                    foreach (var v0 in r2.Value.Array)
                    {
                        if (v0.Type == Boomlagoon.JSON.JSONValueType.Object)
                        {
                            AS_QuestSectionDefine s = ParseSectionJSONObject(v0.Obj);
                            
                            // Listed sections get no accumulatedRate; only pool sections below are
                            // weighted.
                            q.sectionList.Add(s);
                        }
                    }
                }
            }
            else if (string.Compare(r2.Key, "sectionPool", true) == 0)
            {
                if (r2.Value.Type == Boomlagoon.JSON.JSONValueType.Array)
                {
                    float accumulatedRate = 0.0f;
                    foreach (var v0 in r2.Value.Array)
                    {
                        if (v0.Type == Boomlagoon.JSON.JSONValueType.Object)
                        {
                            AS_QuestSectionDefine section = ParseSectionJSONObject(v0.Obj);
                            // The running total is added before it is stored, so pool rates 40 and
                            // 60 give 40 and 100.
                            accumulatedRate += section.rate;
                            section.accumulatedRate = accumulatedRate;
                            
                            q.sectionPool.Add(section);
                        }
                    }
                }
            }
        }
        
        q.ID = questID;
        q.stamina = stamina;
        
        // A quest without a drop key still gets an empty drop, so the prediction never receives
        // null here.
        if (q.drop == null)
        {
            q.drop = new AS_QuestDrop();
        }

        return q;
    }

    private AS_QuestDrop ParseQuestDropJSONObject(JSONObject jsonObject)
    {
        AS_QuestDrop drop = new AS_QuestDrop();

        foreach (var r2 in jsonObject)
        {
            if (string.Compare(r2.Key, "money", true) == 0)
            {
                drop.money = (int) r2.Value.Number;
            }
            else if (string.Compare(r2.Key, "soul", true) == 0)
            {
                drop.soul = (int) r2.Value.Number;
            }
            else if (string.Compare(r2.Key, "exp", true) == 0)
            {
                drop.exp = (int) r2.Value.Number;
            }
            else if (string.Compare(r2.Key, "item", true) == 0)
            {
                if (r2.Value.Type == Boomlagoon.JSON.JSONValueType.Array)
                {
                    float accumulatedRate = 0.0f;
                    foreach (var v0 in r2.Value.Array)
                    {
                        if (v0.Type == Boomlagoon.JSON.JSONValueType.Object)
                        {
                            AS_ItemDrop item = ParseItemDropJSONObject(v0.Obj);
                            // Item rates are accumulated the same way as enemy rates, in file
                            // order.
                            item.accumulatedRate = accumulatedRate + item.rate;
                            
                            accumulatedRate = item.accumulatedRate;
                            
                            drop.itemList.Add(item);
                        }
                    }
                }
            }
        }

        return drop;
    }
    
    /// <summary>
    /// Returns true as soon as the coroutine starts; the prediction is ready only when its loaded
    /// flag turns true.
    /// </summary>
    public bool GenerateQuestPrediction(int questID, AS_BattleMainBaseClass battleMain)
    {
        StartCoroutine(LoadQuestAndGenerate(questID, battleMain));
        
        return true;
    }

    private System.Collections.IEnumerator LoadQuestAndGenerate(int questID, AS_BattleMainBaseClass battleMain)
    {
        // Stamina is passed to parsing as 0 on this path.
        int stamina = 0;
        
        // The ID is zero-padded to five digits, so quest 42 reads AS_Quest00042Define.json.
        string fileName = "AS_Quest" + string.Format("{0:D5}", questID) + "Define.json";
        
        string url = Application.dataPath + "/asdata/" + fileName;
        if (Application.platform != RuntimePlatform.Android)
        {
            url = "file://" + url;
        }

        WWW www = null;
        try {
            www = new WWW (url);
        } catch (Exception e) {
            AS_Log.Error("ERROR: GetJSONUpdate fail. File:" + url);
            AS_Log.Error("Exception:" + e.ToString());
        }

        // Waits one frame at a time, adding frame time, until the request finishes or
        // DEFAULT_READ_TIMEOUT seconds pass.
        float elapsedTime = 0.0f;
        
        while (!www.isDone)
        {
            elapsedTime += Time.deltaTime;
            
            if (elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT)
            {
                break;
            }
            
            yield return null;
        }
        
        // A timeout or a load error ends the coroutine before parsing, so nothing is generated and
        // the battle is not started.
        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            AS_Log.Warning(string.Format("www fail!\n{0}", www.error));
            
            yield break;
        }
    
        string dataText = www.text;
        if (AS_GlobalData.Instance.isDebugShowLoadFileLog) {
            AS_Log.Log("Elapased Time: " + elapsedTime + " to load: " + url);
        }

        JSONObject jsonObject = JSONObject.Parse (dataText);
        
        // quest is replaced only when parsing returns an object; a null result is logged instead.
        if (jsonObject != null)
        {
            quest = ParseQuestJSONObject(jsonObject, questID, stamina);
    	} else {
    	    AS_Log.Error("ERROR: Fail to parse JSON file:" + url);
    	}
    
        jsonObject = null;
    
        if (quest != null)
        {
            // The prediction is filled before the drop list and before the battle is started.
            quest.GeneratePrediction();
            
            quest.GenerateDropList();
            
            if (battleMain != null)
            {
                battleMain.StartBattle();
                
                battleMain.EditorRestartBGM();
            }
        }
    }
    
    /// <summary>
    /// Runs the same load as GenerateQuestPrediction, prediction included, and differs only in not
    /// starting a battle.
    /// </summary>
    public bool GenerateQuestDropList(int questID)
    {
        StartCoroutine(LoadQuestAndGenerate(questID, null));
        
        return true;
    }
}
