/*
 * Holds two server clients for the quest shop and the record type they share.
 * AS_ClientGetShopQuest requests the shop listing and rebuilds QuestList from the groupList array,
 * with one AS_ShopQuestInfo per object entry. AS_ClientBuyQuest buys a quest group and writes the
 * returned magic stone, free magic stone and quest ticket counts straight into the global player
 * data. Both follow the same pattern: Execute fills and sends the request, CheckReply polls, and
 * ParseReply reads case-insensitive reply keys and returns the result flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;



/*================================================================================*/
/* if event quest use ticket */

public class AS_ClientBuyQuest : AS_Client 
{
	public string promptMsg = string.Empty;
	
	public int EventPoint ;
	public int EventRank ;
	
	public bool result = false ;
	
	
	public void Execute( int groupID , bool useTicket ) {
		url = AS_GlobalData.Instance.serverPath + "/as_buy_quest_2.php" ;
		
		isWaiting = true ;
		result = false ;
		
		BuildData() ;
		AddField( "groupID" , groupID.ToString() ) ;
		// useTicket is sent as the number 1 or 0 rather than as true or false text.
		AddField( "useTicket" , useTicket ? 1 : 0 ) ;

		SendRequest_2 () ;
	}
	
	
	public bool CheckReply()
	{
		return InternalCheckReply( false );
	}
	
	
	protected override bool ParseReply( JSONObject jsonObject )
	{
		foreach( KeyValuePair<string, JSONValue> para in jsonObject )
		{
			if ( string.Compare( para.Key , "result" , true) == 0 ) {
				result = ( ( int )para.Value.Number != 0 ) ;
			}
			else if( string.Compare( para.Key , "serverParseError" , true) == 0 ) {
				serverParseError = ( ( int )para.Value.Number != 0 ) ;
			}
			else if( string.Compare( para.Key , "versionFail" , true) == 0 ) {
				versionFail = ( ( int )para.Value.Number != 0 ) ;
			}
			else if( string.Compare( para.Key , "promptMsg" , true) == 0 ) {
				promptMsg = para.Value.Str ;
			}

			else if( string.Compare( para.Key , "magicStone" , true) == 0 ) {
				// Balances in the reply overwrite the global values directly, whether or not
				// result is true.
				AS_GlobalData.Instance.playerData.magicStone = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "freeMagicStone" , true) == 0 ) {
				AS_GlobalData.Instance.playerData.freeMagicStone = ( int )para.Value.Number ;
			}

			else if( string.Compare( para.Key , "questTicket" , true) == 0 ) {
				AS_GlobalData.Instance.systemItem.questTicket = ( int )para.Value.Number ;
			}
		}

		// isDirty is set after every parsed reply, failed ones included, because the balances
		// above may have been overwritten.
		AS_GlobalData.Instance.isDirty = true ;
		
		return result ;
	}
	
}








/// <summary>
/// One purchasable quest group in the shop. name and icon are numbers, not text. stonePrice and
/// ticketPrice default to 1, and useTicket and useStone default to true; those defaults stand
/// whenever the reply leaves the key out.
/// </summary>
[System.Serializable]
public class AS_ShopQuestInfo
{
	public int count ;
	public int countMax ;
	public int buyTime ;
	public int ID ;
	public int name ;
	public int icon ;
	public int group ;
	public bool singleEnter ;
	public string groupName = string.Empty ;
	public string des = string.Empty ;
	public int stonePrice = 1 ;
	public int ticketPrice = 1 ;
	public bool useTicket = true ;
	public bool useStone = true ;
}








public class AS_ClientGetShopQuest : AS_Client 
{
	public string promptMsg = string.Empty;

	public List< AS_ShopQuestInfo > QuestList = new List<AS_ShopQuestInfo>() ;

	public bool result = false ;
	
	
	public void Execute()
	{
		url = AS_GlobalData.Instance.serverPath + "/as_get_shop_quest_2.php" ;
		
		isWaiting = true ;
		result = false ;
		
		BuildData() ;
		
		
		SendRequest_2 () ;
	}
	
	
	
	public bool CheckReply()
	{
		return InternalCheckReply( false );
	}
	
	
	protected override bool ParseReply( JSONObject jsonObject )
	{
		foreach( KeyValuePair<string, JSONValue> para in jsonObject )
		{
			if ( string.Compare( para.Key , "result" , true) == 0 ) {
				result = ( ( int )para.Value.Number != 0 ) ;
			}
			else if( string.Compare( para.Key , "serverParseError" , true) == 0 ) {
				serverParseError = ( ( int )para.Value.Number != 0 ) ;
			}
			else if( string.Compare( para.Key , "versionFail" , true) == 0 ) {
				versionFail = ( ( int )para.Value.Number != 0 ) ;
			}
			else if( string.Compare( para.Key , "promptMsg" , true) == 0 ) {
				promptMsg = para.Value.Str ;
			}

			else if( string.Compare( para.Key , "groupList" , true) == 0 && para.Value.Type == JSONValueType.Array ) {
				// groupList is read only when it is an array; any other type leaves QuestList as
				// it was.
				ParseShopQuestGroup( para.Value ) ;
			}

		}
		
		return result ;
	}


	void ParseShopQuestGroup( JSONValue value ) {
		// Clearing first makes QuestList match the latest reply instead of piling up across calls;
		// entries that are not objects are skipped.
		QuestList.Clear () ;
		
		for ( IEnumerator<JSONValue> jsonEnum = value.Array.GetEnumerator() ; jsonEnum.MoveNext() ; ) {
			if ( jsonEnum.Current.Type == JSONValueType.Object ) {
				AS_ShopQuestInfo data = new AS_ShopQuestInfo() ;

				foreach( KeyValuePair<string, JSONValue> para in jsonEnum.Current.Obj )
				{
					if( string.Compare( para.Key , "count" , true) == 0 ) {
						data.count = ( int )para.Value.Number ;
					}
					else if( string.Compare( para.Key , "countMax" , true) == 0 ) {
						data.countMax = ( int )para.Value.Number ;
					}
					else if( string.Compare( para.Key , "buyTime" , true) == 0 ) {
						data.buyTime = ( int )para.Value.Number ;
					}
					else if( string.Compare( para.Key , "id" , true) == 0 ) {
						// The reply key is "id" while the field is ID; the match ignores case, so
						// "ID" is accepted too.
						data.ID = ( int )para.Value.Number ;
					}
					else if( string.Compare( para.Key , "name" , true) == 0 ) {
						data.name = ( int )para.Value.Number ;
					}
					else if( string.Compare( para.Key , "icon" , true) == 0 ) {
						data.icon = ( int )para.Value.Number ;
					}
                    else if (string.Compare(para.Key, "stonePrice", true) == 0)
                    {
                         data.stonePrice = (int)para.Value.Number;
                    }
                    else if (string.Compare(para.Key, "ticketPrice", true) == 0)
                    {
                        data.ticketPrice = (int)para.Value.Number;
                    }
                    else if (string.Compare(para.Key, "useTicket", true) == 0)
                    {
                        // useTicket and useStone become true for any nonzero number: 2 gives true,
                        // 0 gives false.
                        data.useTicket = (int)para.Value.Number != 0;
                    }
                    else if (string.Compare(para.Key, "useStone", true) == 0)
                    {
                        data.useStone = (int)para.Value.Number != 0;
                    }
                    else if( string.Compare( para.Key , "group" , true) == 0 ) {
						data.group = ( int )para.Value.Number ;
					}
					else if( string.Compare( para.Key , "groupName" , true) == 0 ) {
						data.groupName = para.Value.Str ;
					}
					else if( string.Compare( para.Key , "singleEnter" , true) == 0 ) {
						data.singleEnter = ( ( int )para.Value.Number != 0 ) ;
					}
					else if( string.Compare( para.Key , "des" , true) == 0 ) {
						data.des = para.Value.Str ;
					}
				}
				
				QuestList.Add( data ) ;
			}
		}
	}
}
