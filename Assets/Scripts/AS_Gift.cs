/// <summary>
/// Plain data record for one gift: a UID, a uint time value, subject and content text, and reward
/// amounts for magicStone, friendPoint, money, a character (charID 0 meaning none, with charCount
/// copies), an item, several ticket kinds and an extra ticket identified by exTicketID. It has no
/// methods, so callers set and read the public fields directly.
/// </summary>
public class AS_Gift
{
    // ProtocolManager.cs内のgiftInfo()と同じ
    public int		giftUID;				        // プレゼントUID.
    public uint		time;					        // プレゼント日時.
    public string   subject;			            // プレゼント件名.
    public string   content;			            // プレゼント内容.
    public int      magicStone;                     // バトル用アイテム1
    public int      friendPoint;                    // バトル用アイテム2
    public int      money;                          // バトル用アイテム3
    public int      charID;					        // キャラID.(0:キャラではない)
    public int		charCount;				        // キャラ入手個数
    public int      itemID;                         // アイテムID
    public int      itemCount;                      // アイテムの個数.
    public int      gachaTicket;                    // ガチャチケット.
    public int      staminaTicket;                  // スタミナチケット.
    public int      continueTicket;                 // コンティニューチケット.
    public int      energyTicket;                   // エナジーチケット.
    public int      questTicket;                    // マガツ鋼申請チケット.
    public int      exTicketID;                     // エクストラチケットID
    public int      exTicketCount;                  // エクストラチケットの個数.
};
