using UnityEngine;

/// <summary>
/// Mail record whose fields mirror the server's mailInfo layout.
/// </summary>
public class AS_Mail {

    // ProtocolManager.cs内のmailInfo()と同じ
    public int mailUID;             // メールUID.
    public int fromPlayerUID;       // 送信者のプレイヤーUID.
    public string fromPlayerName;   // 送信者のプレイヤー名.
    /// <summary>
    /// An unsigned time value, so it can never be negative.
    /// </summary>
    public uint time;               // メール日時.
    public string subject;          // メール件名.
    public string content;           // メール本文.
    public bool newFlag;            // 新着フラグ.
}
