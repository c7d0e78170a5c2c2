/*
 * Turns a serialized enemy record into an EnemyInfo, carrying over the prefab, sounds, combat
 * monster id, text ids and loot settings. Coin and item loot lists are rebuilt into new arrays, so
 * the info holds its own arrays.
 */
using System;



[Serializable]
public class ObjectEnemyItem : DataItem

{
    
    public string prefab;   
    public string[] LootCoins;
    public float LootItemRate;
    public string AtkSound;
    public string BornSound;
    public string DeathSound;
    
    public StrIntPair[] lootItemList;
    
    // Combat
    public string monsterId;
    

	// UI interaction
    public string NameIds;
    public string DesIds;



    protected override DataItemInfo GetInfo()
    {
        
        EnemyInfo info = new EnemyInfo ();
        
        // The info's name is the record's key, so the enemy is identified by that key.
        info.name = key;
        info.prefab = prefab;
        info.LootItemRate = LootItemRate;

        info.AtkSound = AtkSound;
        info.BornSound = BornSound;
        info.DeathSound = DeathSound;

        info.monsterId = monsterId;
        info.NameIds = NameIds;
        info.DesIds = DesIds;
               
        
        //Coins may include the same type
        info.LootCoins = new string[LootCoins.Length];
        for (int i=0; i<LootCoins.Length; i++)
        {
            info.LootCoins [i] = LootCoins [i];
        }

        // Each loot entry becomes a new StrIntPair built from the source key and val; LootCoins
        // and lootItemList must both be non-null, since their Length is read.
        info.itemGroupAndCount = new StrIntPair[lootItemList.Length];
        for (int i=0; i<lootItemList.Length; i++)
        {
            info.itemGroupAndCount [i] = new StrIntPair (lootItemList [i].key,lootItemList [i].val); 
        }
        

        
        return info;
    }

}
