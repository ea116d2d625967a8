/*
 * Reads the three achievement tables held by AS_AchievementsTable.instance (normal, time-limited
 * and event) and turns them into progress updates. The query helpers report whether any entry is
 * untouched, reached or claimable. The getUpdate* builders filter one or more tables by type,
 * unfinished state, prerequisite and, outside the normal group, the server-adjusted weekday or
 * date window. Each builder returns new AS_AchievementDefine objects that carry only id, version
 * and a target curCount, usually capped at cdCount. Every builder except getUpdateAllCharLevel
 * returns an empty list until downLoadState has been set.
 */
using System;
using System.Collections.Generic;

/**
 * 分析成就item是否有滿足completed
 * */
public class AS_AchievementsCheck
{
	/*-------------------Method---------------------*/
	// 找出烏達成的成就
	public static AS_AchievementDefine GetComplete(int id, int ver)
	{
		AS_AchievementDefine or;

		// Tables are searched in the order normal, time-limited, event, and the first match wins.
		// Reached means curCount >= cdCount, whether or not the reward has been gained.
		or = AS_AchievementsTable.instance.normal.table.Find(x => x.id == id && x.version == ver && x.curCount >= x.cdCount);
		
		if(or != null) return or;
		
		or = AS_AchievementsTable.instance.timeLimit.table.Find(x => x.id == id && x.version == ver && x.curCount >= x.cdCount);
		
		if(or != null) return or;
		
		or = AS_AchievementsTable.instance.achEvent.table.Find(x => x.id == id && x.version == ver && x.curCount >= x.cdCount);
		
		if(or != null) return or;
		
		return null;
	}
	
	// check 烏新成就
	public static bool checkNew()
	{
		List<AS_AchievementDefine>[] c;

		c = new List<AS_AchievementDefine>[]
		{
			AS_AchievementsTable.instance.normal.table,
			AS_AchievementsTable.instance.timeLimit.table,
			AS_AchievementsTable.instance.achEvent.table
		};
	
		for(int a = 0; a < c.Length; a++)
		{
			if(c[a] != null)
			{
				// An entry counts as new whenever its curCount is exactly 0, whatever its cdCount.
				if(c[a].Exists(x => x.curCount == 0))
				{
					return true;
				}
			}
		}
	
		return false;
	}
	
	// check 烏完成成就
	public static bool checkComplete()
	{
		List<AS_AchievementDefine>[] c;

		c = new List<AS_AchievementDefine>[]
		{
			AS_AchievementsTable.instance.normal.table,
			AS_AchievementsTable.instance.timeLimit.table,
			AS_AchievementsTable.instance.achEvent.table
		};
	
		for(int a = 0; a < c.Length; a++)
		{
			if(c[a] != null)
			{
				// This matches an entry that has reached its goal but whose gain flag is still
				// false.
				if(c[a].Exists(x => x.gain == false && x.cdCount <= x.curCount))
				{
					return true;
				}
			}
		}
	
		return false;
	}
	
	//是否有傛足依賴
	public static bool Depend(AS_AchievementDefine def)
	{
		// Without a group the prerequisite is looked up in the normal table.
		return Depend(def, AS_AchievementType.GROUP_N);
	}
	public static bool Depend(AS_AchievementDefine def, int group)
	{
		List<AS_AchievementDefine> table;

		// A depend of zero or below means the entry has no prerequisite.
		if(def.depend <= 0) return true;
		
		// Any group value other than GROUP_T or GROUP_E falls through to the normal table.
		if(group == AS_AchievementType.GROUP_T)
			table = AS_AchievementsTable.instance.timeLimit.table;
		else if(group == AS_AchievementType.GROUP_E)
			table = AS_AchievementsTable.instance.achEvent.table;
		else
			table = AS_AchievementsTable.instance.normal.table;
		
		// The prerequisite is only searched in the same table, matched by id alone and not by
		// version.
		return table.Exists(x => x.id == def.depend && x.curCount >= x.cdCount);
	}
	
	// 取得需要更新的成就列表
	public static List<AS_AchievementDefine> getUpdateByAdd(int group, int type)
	{
		// With no amount given, each matching entry advances by one.
		return getUpdateByAdd(group, type, 1);
	}
	public static List<AS_AchievementDefine> getUpdateByAdd(int group, int type, int add)
	{
		List<AS_AchievementDefine> table;

		if(group == AS_AchievementType.GROUP_T)
			table = AS_AchievementsTable.instance.timeLimit.table;
		else if(group == AS_AchievementType.GROUP_E)
			table = AS_AchievementsTable.instance.achEvent.table;
		else
			table = AS_AchievementsTable.instance.normal.table;

		List<AS_AchievementDefine> data = new List<AS_AchievementDefine>();
		// If the download has not finished or the table is null, the result is an empty list.
		if(AS_AchievementsTable.instance.downLoadState && table != null)
		{
			if(group == AS_AchievementType.GROUP_N)
			{
				// The lambda reads the variable table, which is only reassigned after FindAll
				// returns, so dependency lookups search the full unfiltered table.
				table = table.FindAll(x => 
				{
					// An entry is kept while it is below its goal, or when it has reached the goal
					// but completedAt is still 0, so a reached but unstamped entry is sent again.
					if(x.type == type && (x.curCount < x.cdCount || x.completedAt == 0))
					{
						return (x.depend <= 0 || table.Exists(y => y.id == x.depend && y.curCount >= y.cdCount));
					}
					return false;
				});
			}
			else
			{
				// Local time is shifted by the server offset in seconds, so that weekday and date
				// checks follow server time.
				DateTime TimeNow = DateTime.Now - TimeSpan.FromSeconds(AS_GlobalData.Instance.serverTSOffset);
				// DayOfWeek runs from 0 (Sunday) to 6 (Saturday), so a week value of 7 never
				// equals it and acts as an every-day marker in the test below.
				int week = (int)TimeNow.DayOfWeek;
				table = table.FindAll(x => 
				{
					if(x.type == type && (x.curCount < x.cdCount || x.completedAt == 0))
					{
						if(x.depend <= 0 || table.Exists(y => y.id == x.depend && y.curCount >= y.cdCount))
						{
							// The entry qualifies on its weekday, on every day when week is 7, or
							// inside its inclusive start to end window.
							return x.week == week || x.week == 7 || (x.start <= TimeNow && TimeNow <= x.end);
						}
					}
					return false;
				});
			}
			
			for(int a = 0; a < table.Count; a++)
			{
				AS_AchievementDefine def = new AS_AchievementDefine();
				def.id = table[a].id;
				def.version = table[a].version;
				// For example, curCount 8 with add 5 and cdCount 10 gives 13, which is capped to
				// 10.
				def.curCount = table[a].curCount + add;
				if(def.curCount > table[a].cdCount)
				{
					def.curCount = table[a].cdCount;
				}
				data.Add(def);
			}
		}
		
		return data;
	}
	
	// 取得需要更新的成就列表
	public static List<AS_AchievementDefine> getUpdate(int group, int type, int curCount)
	{
		List<AS_AchievementDefine> table;

		if(group == AS_AchievementType.GROUP_T)
			table = AS_AchievementsTable.instance.timeLimit.table;
		else if(group == AS_AchievementType.GROUP_E)
			table = AS_AchievementsTable.instance.achEvent.table;
		else
			table = AS_AchievementsTable.instance.normal.table;
		
		List<AS_AchievementDefine> data = new List<AS_AchievementDefine>();
		if(AS_AchievementsTable.instance.downLoadState && table != null)
		{
			if(group == AS_AchievementType.GROUP_N)
			{
				table = table.FindAll(x => 
				{
					// The entry is kept if it is unfinished and below the supplied count, or if it
					// has reached its goal without a completedAt stamp.
					if(x.type == type && ((x.curCount < x.cdCount && x.curCount < curCount) || 
					(x.curCount >= x.cdCount && x.completedAt == 0)))
					{
						return (x.depend <= 0 || table.Exists(y => y.id == x.depend && y.curCount >= y.cdCount));
					}
					return false;
				});
			}
			else
			{
				DateTime TimeNow = DateTime.Now - TimeSpan.FromSeconds(AS_GlobalData.Instance.serverTSOffset);
				int week = (int)TimeNow.DayOfWeek;
				table = table.FindAll(x => 
				{
					if(x.type == type && ((x.curCount < x.cdCount && x.curCount < curCount) || 
					(x.curCount >= x.cdCount && x.completedAt == 0)))
					{
						if(x.depend <= 0 || table.Exists(y => y.id == x.depend && y.curCount >= y.cdCount))
						{
							return x.week == week || x.week == 7 || (x.start <= TimeNow && TimeNow <= x.end);
						}
					}
					return false;
				});
			}
			
			// Reached entries are always added. Among the entries that stay below cdCount, only
			// the first two are added, because the third one drives cut to -1. With five such
			// entries, only the first two are returned.
			int cut = 2;
			for(int a = 0; a < table.Count; a++)
			{
				AS_AchievementDefine def = new AS_AchievementDefine();
				def.id = table[a].id;
				def.version = table[a].version;
				// The target is the larger of the fresh object's curCount and the supplied count.
				def.curCount = def.curCount >= curCount ? def.curCount : curCount;
				if(def.curCount >= table[a].cdCount)
				{
					def.curCount = table[a].cdCount;
				}
				else
				{
					cut--;
					if(cut < 0) continue;
				}
				data.Add(def);
			}
		}
		
		return data;
	}
	
	// 取得需要更新的成就列表
	public static List<AS_AchievementDefine> getUpdate(int group, int type, int id, int curCount)
	{
		List<AS_AchievementDefine> table;

		if(group == AS_AchievementType.GROUP_T)
			table = AS_AchievementsTable.instance.timeLimit.table;
		else if(group == AS_AchievementType.GROUP_E)
			table = AS_AchievementsTable.instance.achEvent.table;
		else
			table = AS_AchievementsTable.instance.normal.table;
		
		List<AS_AchievementDefine> data = new List<AS_AchievementDefine>();
		if(AS_AchievementsTable.instance.downLoadState && table != null)
		{
			if(group == AS_AchievementType.GROUP_N)
			{
				table = table.FindAll(x => 
				{
					if(x.type == type && ((x.curCount < x.cdCount && x.curCount < curCount) || 
					(x.curCount >= x.cdCount && x.completedAt == 0)))
					{
						// The entry must also list the given id in its cdID.
						if(x.cdID.Exists(y => y == id))
						{
							return (x.depend <= 0 || table.Exists(y => y.id == x.depend && y.curCount >= y.cdCount));
						}
					}
					return false;
				});
			}
			else
			{
				DateTime TimeNow = DateTime.Now - TimeSpan.FromSeconds(AS_GlobalData.Instance.serverTSOffset);
				int week = (int)TimeNow.DayOfWeek;
				table = table.FindAll(x => 
				{
					if(x.type == type && ((x.curCount < x.cdCount && x.curCount < curCount) || 
					(x.curCount >= x.cdCount && x.completedAt == 0)))
					{
						if(x.cdID.Exists(y => y == id))
						{
							if(x.depend <= 0 || table.Exists(y => y.id == x.depend && y.curCount >= y.cdCount))
							{
								return x.week == week || x.week == 7 || (x.start <= TimeNow && TimeNow <= x.end);
							}
						}
					}
					return false;
				});
			}
			
			for(int a = 0; a < table.Count; a++)
			{
				AS_AchievementDefine def = new AS_AchievementDefine();
				def.id = table[a].id;
				def.version = table[a].version;
				def.curCount = def.curCount >= curCount ? def.curCount : curCount;
				if(def.curCount >= table[a].cdCount)
				{
					def.curCount = table[a].cdCount;
				}
				data.Add(def);
			}
		}
		
		return data;
	}

	/// <summary>
	/// Computes level-based progress across all three tables from AS_GlobalData character data. It
	/// does not check downLoadState. Normal entries are filtered without a date test. Event and
	/// time-limited entries must also match the current weekday or date window.
	/// </summary>
	public static List<AS_AchievementDefine> getUpdateAllCharLevel()
	{		
		int type = AS_AchievementType.CHAR_LEVEL;

		List<AS_AchievementDefine>[] tables = new List<AS_AchievementDefine>[]
		{
			AS_AchievementsTable.instance.normal.table,
			AS_AchievementsTable.instance.achEvent.table,
			AS_AchievementsTable.instance.timeLimit.table
		};
		
		List<AS_AchievementDefine> achData = new List<AS_AchievementDefine>();

        List<AS_AchievementDefine> table2 = tables[0].FindAll(x =>
        {
            if (x.type == type)
            {
                if (x.curCount < x.cdCount || x.completedAt == 0)
                {
                    return (x.depend <= 0 || tables[0].Exists(y => y.id == x.depend && y.curCount >= y.cdCount));
                }
            }
            return false;
        });

		{
			DateTime TimeNow = DateTime.Now - TimeSpan.FromSeconds(AS_GlobalData.Instance.serverTSOffset);
			int week = (int)TimeNow.DayOfWeek;


			table2.AddRange(tables[1].FindAll(x =>
			{
				if (x.type == type)
				{
					if (x.curCount < x.cdCount || x.completedAt == 0)
					{
						if (x.depend <= 0 || tables[1].Exists(y => y.id == x.depend && y.curCount >= y.cdCount))
						{
							return x.week == week || x.week == 7 || (x.start <= TimeNow && TimeNow <= x.end);
						}
					}
				}
				return false;
			}));
			
			table2.AddRange(tables[2].FindAll(x =>
			{
				if (x.type == type)
				{
					if (x.curCount < x.cdCount || x.completedAt == 0)
					{
						if (x.depend <= 0 || tables[2].Exists(y => y.id == x.depend && y.curCount >= y.cdCount))
						{
							return x.week == week || x.week == 7 || (x.start <= TimeNow && TimeNow <= x.end);
						}
					}
				}
				return false;
			}));
		}

		// Maps each character ID to the highest level found among the charData rows that share
		// that ID.
		Dictionary<int, int> data = new Dictionary<int, int>();
		
		for(int a = 0; a < AS_GlobalData.Instance.charData.Count; a++)
		{
			AS_CharData cdata = AS_GlobalData.Instance.charData[a];
			int level = 0;
			if(data.TryGetValue(cdata.ID, out level))
			{
				if(cdata.level > level)
				{
					data[cdata.ID] = cdata.level;
				}
			}
			else
			{
				data.Add(cdata.ID, cdata.level);
			}
		}
			
		for(int a = 0; a < table2.Count; a++)
		{
			// An entry with no cdID has no character to measure, so it is logged and skipped.
			if(table2[a].cdID.Count == 0)
			{
				AS_Log.Error("error - getUpdateAllCharLevel - cdID empty " + table2[a].id);
				continue;
			}

			int curCount = 0, level = 0;
			
			// Progress is the highest level among the character IDs the entry lists. IDs the
			// player does not own add nothing, which leaves the progress at 0.
			for(int b = 0; b < table2[a].cdID.Count; b++)
			{
				int key = table2[a].cdID[b];
				if(data.TryGetValue(key, out level))
				{
					if(level > curCount)
					{
						curCount = level;
					}
				}
			}
			
			// 等級高於舊表等級或舊表已達成, 就更新
			if(table2[a].curCount < curCount || table2[a].curCount >= table2[a].cdCount)
			{
				AS_AchievementDefine def = new AS_AchievementDefine();
				def.id = table2[a].id;
				def.version = table2[a].version;
				def.curCount = curCount;
				// For example, a level of 35 against a cdCount of 30 is stored as 30.
				if(def.curCount > table2[a].cdCount)
				{
					def.curCount = table2[a].cdCount;
				}
				achData.Add(def);
			}
		}

		return achData;
	}

	// 取得需要更新的成就列表
	public static List<AS_AchievementDefine> getUpdateByAdd(int group, int type, int id, int add)
	{
		List<AS_AchievementDefine> table;
		List<AS_AchievementDefine> data = new List<AS_AchievementDefine>();

		if(group == AS_AchievementType.GROUP_T)
			table = AS_AchievementsTable.instance.timeLimit.table;
		else if(group == AS_AchievementType.GROUP_E)
			table = AS_AchievementsTable.instance.achEvent.table;
		else
			table = AS_AchievementsTable.instance.normal.table;
		
		if(AS_AchievementsTable.instance.downLoadState && table != null)
		{
			if(group == AS_AchievementType.GROUP_N)
			{
				table = table.FindAll(x => 
				{
					if(x.type == type && (x.curCount < x.cdCount || x.completedAt == 0))
					{
						// Only entries whose cdID contains the given id are advanced by add.
						if(x.cdID.Exists(y => y == id))
						{
							return (x.depend <= 0 || table.Exists(y => y.id == x.depend && y.curCount >= y.cdCount));
						}
					}
					return false;
				});
			}
			else
			{
				DateTime TimeNow = DateTime.Now - TimeSpan.FromSeconds(AS_GlobalData.Instance.serverTSOffset);
				int week = (int)TimeNow.DayOfWeek;
				table = table.FindAll(x => 
				{
					if(x.type == type && (x.curCount < x.cdCount || x.completedAt == 0))
					{
						if(x.cdID.Exists(y => y == id))
						{
							if(x.depend <= 0 || table.Exists(y => y.id == x.depend && y.curCount >= y.cdCount))
							{
								return x.week == week || x.week == 7 || (x.start <= TimeNow && TimeNow <= x.end);
							}
						}
					}
					return false;
				});
			}
			
			for(int a = 0; a < table.Count; a++)
			{
				AS_AchievementDefine def = new AS_AchievementDefine();
				def.id = table[a].id;
				def.version = table[a].version;
				def.curCount = table[a].curCount + add;
				if(def.curCount > table[a].cdCount)
				{
					def.curCount = table[a].cdCount;
				}
				data.Add(def);
			}
		}
		
		return data;
	}
	
	/// <summary>
	/// The dictionary maps a cdID key to the amount that key adds. Every filtered entry that lists
	/// the key receives that amount.
	/// </summary>
	public static List<AS_AchievementDefine> getUpdateByCdID(int group, int type, Dictionary<int, int> id)
	{
		List<AS_AchievementDefine> table;
		List<AS_AchievementDefine> data = new List<AS_AchievementDefine>();

		if(group == AS_AchievementType.GROUP_T)
			table = AS_AchievementsTable.instance.timeLimit.table;
		else if(group == AS_AchievementType.GROUP_E)
			table = AS_AchievementsTable.instance.achEvent.table;
		else
			table = AS_AchievementsTable.instance.normal.table;
		
		if(AS_AchievementsTable.instance.downLoadState && table != null)
		{
			List<AS_AchievementDefine> table2;

			if(group == AS_AchievementType.GROUP_N)
			{
				table2 = table.FindAll(x => 
				{
					if(x.type == type && (x.curCount < x.cdCount || x.completedAt == 0))
					{
						return (x.depend <= 0 || table.Exists(y => y.id == x.depend && y.curCount >= y.cdCount));
					}
					return false;
				});
			}
			else
			{
				DateTime TimeNow = DateTime.Now - TimeSpan.FromSeconds(AS_GlobalData.Instance.serverTSOffset);
				int week = (int)TimeNow.DayOfWeek;
				table2 = table.FindAll(x => 
				{
					if(x.type == type && (x.curCount < x.cdCount || x.completedAt == 0))
					{
						if(x.depend <= 0 || table.Exists(y => y.id == x.depend && y.curCount >= y.cdCount))
						{
							return x.week == week || x.week == 7 || (x.start <= TimeNow && TimeNow <= x.end);
						}
					}
					return false;
				});
			}
			
			List<AS_AchievementDefine> found;
			foreach(KeyValuePair<int, int> val in id)
			{
				int cid = val.Key;
				// The search runs over table2, the filtered list, while the dependency checks
				// above still look at the full table.
				found = table2.FindAll(x => x.cdID.Exists(y => y == cid));
				if(found != null)
				{
					for(int a = 0; a < found.Count; a++)
					{
						AS_AchievementDefine def = found[a];
						// Results are merged by id and version, so an entry listing several keys
						// appears once. On first insertion the value is capped at cdCount. Later
						// keys are added onto it uncapped. For example, with cdID {3,4}, input
						// {3:2, 4:5}, stored curCount 1 and cdCount 10, the result goes to 3 and
						// then to 8.
						AS_AchievementDefine add = data.Find(x => x.id == def.id && x.version == def.version);
						if(add == null)
						{
							add = new AS_AchievementDefine();
							add.id = def.id;
							add.version = def.version;
							add.curCount = def.curCount + val.Value;
							if(add.curCount > def.cdCount)
							{
								add.curCount = def.cdCount;
							}
							data.Add(add);
						}
						else
						{
							add.curCount += val.Value;
						}
					}
				}
			}
		}
		
		return data;
	}
	

	public static List<AS_AchievementDefine> getUpdateQuestComplete()
	{		
		int type = AS_AchievementType.QUEST_LIST;

		List<AS_AchievementDefine> data = new List<AS_AchievementDefine>();

		AS_AchievementList[] tables = new AS_AchievementList[]
		{
			AS_AchievementsTable.instance.normal,
			AS_AchievementsTable.instance.timeLimit,
			AS_AchievementsTable.instance.achEvent
		};
		if(AS_AchievementsTable.instance.downLoadState)
		{
			for (int j = 0; j < tables.Length; ++j)
			{
				List<AS_AchievementDefine> table = tables[j].table;
				List<AS_AchievementDefine> table3 = table.FindAll(x =>
				{
					if (x.type == type)
					{
						if (x.curCount < x.cdCount || x.completedAt == 0)
						{
							// FindAll runs right away inside this iteration, so tables[j] refers
							// to the table currently being scanned.
							return (x.depend <= 0 || tables[j].table.Exists(y => y.id == x.depend && y.curCount >= y.cdCount));
						}
					}
					return false;
				});


			    if (table3 != null)
			    {
			        for (int a = 0; a < table3.Count; a++)
			        {
			            AS_AchievementDefine def = table3[a];
			            int curCount = 0;
			            // Progress is the number of quest ids in cdID that AS_GlobalData reports
			            // as cleared.
			            foreach (int qid in def.cdID)
			            {
			                if (AS_GlobalData.Instance.CheckQuestClear(qid))
			                {
			                    curCount += 1;
			                }
			            }

			            // An update is produced only when the cleared count exceeds the stored
			            // curCount. The value is capped at cdCount before it is stored.
			            if (curCount > def.curCount)
			            {
			                if (curCount > def.cdCount)
			                {
			                    curCount = def.cdCount;
			                }

			                AS_AchievementDefine newDef = new AS_AchievementDefine();
			                newDef.id = def.id;
			                newDef.version = def.version;
			                newDef.curCount = newDef.curCount >= curCount ? newDef.curCount : curCount;
			                data.Add(newDef);
			            }
			        }
			    }
			}
		}

		return data;
	}

	//取得完成成就的累積數量大於或等於成就數量的成就
	public static List<AS_AchievementDefine> getAllUpdateComplete()
	{
		int type = AS_AchievementType.COMPLETE;
		
		List<AS_AchievementDefine> data = new List<AS_AchievementDefine>();

		AS_AchievementList[] tables = new AS_AchievementList[]
		{
			AS_AchievementsTable.instance.normal,
			AS_AchievementsTable.instance.timeLimit,
			AS_AchievementsTable.instance.achEvent
		};
			
		if(AS_AchievementsTable.instance.downLoadState)
		{		
			// The fixed bound 3 matches the three entries of tables.
			for(int j = 0; j < 3; ++j)
			{
				List<AS_AchievementDefine> table3 = tables[j].table.FindAll(x => 
				{
					if(x.type == type && (x.curCount < x.cdCount || x.completedAt == 0))
					{
						return true;
					}
					return false;
				});
				
				if(table3 != null)
				{
					for(int a = 0; a < table3.Count; ++a)
					{
						AS_AchievementDefine def = table3[a];
						
						int sum = 0;
						foreach(int k in def.cdID)
						{
							// A listed id counts only when its entry has reached its goal and its
							// start and end lie within this entry's own start to end window.
							if(tables[j].table.Exists(x => x.id == k && x.curCount >= x.cdCount && x.start >= def.start && x.end <= def.end))
							{
								sum += 1;
							}
						}
						
						// An entry is also sent when sum equals the stored count. For example,
						// with 3 listed ids reached, a stored curCount of 2 and a cdCount of 3, an
						// update of 3 is produced.
						if(sum >= def.curCount)
						{
							AS_AchievementDefine ddef = new AS_AchievementDefine();
							ddef.id = def.id;
							ddef.version = def.version;
							ddef.curCount = sum;
							if(ddef.curCount > def.cdCount)
							{
								ddef.curCount = def.cdCount;
							}
							
							data.Add(ddef);
						}
					}
				}
			}
		}

		return data;
	}
}
