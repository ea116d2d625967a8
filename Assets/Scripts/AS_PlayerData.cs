/*
 * Holds one player's profile and resources. Money, magic stones, friend points and the checksum
 * are stored XORed with mask values and read back through properties that XOR again. Stamina and
 * energy store a base value and the time it was set, and their getters add recovery based on the
 * time that has passed, capped at the maximum.
 */
using UnityEngine;
using System;


[Serializable]
public class AS_PlayerData 
{
    public int      UID                     = 0;
    public uint     creationTime            = 0;
    /// <summary>
    /// Holds the checksum XORed with U_MASK_2. Use the checksum property to read or write the real
    /// value.
    /// </summary>
    private   uint  _checksum               = 0;
    public string   playerName;
    public int      playerRank;
    public int      playerExp               = 0;
    private int     _playerMoney            = 0;
    public int 	    soul                    = 0;
    private int     _magicStone             = 0;
    private int     _freeMagicStone         = 0;
    private int     _friendPoint            = 0;
    public int      maxStamina              = 0;
    private float   _stamina                = 0.0f;
    private DateTime 
                    _staminaUpdateTime;
    public int      maxEnergy               = 0;
    private float   _energy                 = 0.0f;
    private DateTime
                    _energyUpdateTime;
    public int      maxCost                 = 0;
    public int      characterListLimit      = 0;
    public int      itemListLimit           = 0;
    public int      friendListLimit         = 0;
    public int      shopFriendLimit         = 0;
    public int      pvpCount                = 0;
    public int      partyTeamLimit          = AS_Define.MAX_PARTY_DEFAULT;

    public int      achievementLoginCount   = 0;
    public int      playerTitle             = 0;

    /// <summary>
    /// XOR with the same mask reverses itself: a value v is stored as v^mask and read back as
    /// (v^mask)^mask, which is v.
    /// </summary>
    public uint checksum 
    {
        get 
        {
            return _checksum ^ AS_Define.U_MASK_2;
        }
        set
        {
            _checksum = value ^ AS_Define.U_MASK_2;
        }
    }
    /// <summary>
    /// The mask is read from AS_GlobalData on every access. If m1 changed between a write and a
    /// read, the read would return a different value.
    /// </summary>
    public int playerMoney
    {
        get
        {
            return _playerMoney ^ AS_GlobalData.Instance.m1;
        }
        set
        {
            _playerMoney = value ^ AS_GlobalData.Instance.m1;
        }
    }
    
    public int magicStone
    {
        get 
        {
            return _magicStone ^ AS_GlobalData.Instance.m2;
        }
        set
        {
            _magicStone = value ^ AS_GlobalData.Instance.m2;
        }
    }
    public int freeMagicStone
    {
        get 
        {
            return _freeMagicStone ^ AS_GlobalData.Instance.m2;
        }
        set
        {
            _freeMagicStone = value ^ AS_GlobalData.Instance.m2;
        }
    }
    
    /// <summary>
    /// Adds the two unmasked stone counts.
    /// </summary>
    public int totalMagicStone
    {
        get
        {
            return magicStone + freeMagicStone;
        }
    }

    public int friendPoint
    {
        get
        {
            return _friendPoint ^ AS_GlobalData.Instance.m3;
        }
        set
        {
            _friendPoint = value ^ AS_GlobalData.Instance.m3;
        }
    }
    
    /// <summary>
    /// Recovers one point for every staminaRecoverTime seconds since the last write. For example, a
    /// base of 10, a recovery time of 10 and 30 elapsed seconds reads as 13, capped at maxStamina.
    /// </summary>
    public float stamina
    {
        get 
        {
            // A base already at or above the maximum is returned as is, so a value written above
            // maxStamina is not clamped.
            if(_stamina >= maxStamina) 
            {
                return _stamina;
            }
            float   tempStamina = _stamina + ((float)(DateTime.Now - _staminaUpdateTime).TotalSeconds / AS_GlobalData.Instance.staminaRecoverTime);
            if(tempStamina > maxStamina ) 
            {
                return maxStamina;
            }
            return tempStamina;
        }
        // Writing resets the recovery clock, so assigning stamina = stamina keeps the recovered
        // amount as the new base.
        set
        {
            _stamina            = value;
            _staminaUpdateTime  = DateTime.Now;
        }
    }

    /// <summary>
    /// Works the same way as stamina, using energyRecoverTime, maxEnergy and a separate timestamp.
    /// </summary>
    public float energy
    {
        get 
        {
            if(_energy >= maxEnergy) 
            {
                return _energy;
            }
            float   tempEnergy = _energy + ((float)(DateTime.Now - _energyUpdateTime).TotalSeconds / AS_GlobalData.Instance.energyRecoverTime);
            if(tempEnergy > maxEnergy ) 
            {
                return maxEnergy;
            }
            return tempEnergy;
        }
        set
        {
            _energy         = value;
            _energyUpdateTime   = DateTime.Now;
        }
    }

    /// <summary>
    /// The masked fields are written through their properties, so zero is stored in masked form and
    /// reads back as 0.
    /// </summary>
    public void Reset()
    {
        UID                     = 0;
        creationTime            = 0;
    	checksum                = 0;
    	playerName              = string.Empty;
    	playerRank              = 1;
    	playerExp               = 0;
    	playerMoney             = 0;
    	soul                    = 0;
    	magicStone              = 0;
        freeMagicStone          = 0;
        friendPoint             = 0;
    	// Sets the base and its timestamp directly, which has the same effect as assigning through
    	// the stamina property.
    	_stamina                = 22f;
        _staminaUpdateTime      = DateTime.Now;
        maxStamina              = 22;
        maxCost                 = 10;
        characterListLimit      = AS_Define.INIT_CHAR_DATA_LIMIT;
        itemListLimit           = 10;
        friendListLimit         = 20;
        shopFriendLimit         = 0;
        pvpCount                = 0;
        achievementLoginCount   = 0;
        partyTeamLimit          = AS_Define.MAX_PARTY_DEFAULT;
    }
};
