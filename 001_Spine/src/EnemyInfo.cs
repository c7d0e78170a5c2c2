/// <summary>
/// Holds enemy data and resolves its key references through DataManager. Each item group key
/// becomes an ItemGroupInfo, one group's random pick becomes an ItemInfo, and monsterId becomes a
/// MonsterInfo carrying stat modifiers and resistances.
/// </summary>
public class EnemyInfo : DataItemInfo {
    public string  name;
    public string  prefab;
    public string[] LootCoins;
    public float LootItemRate;
    public string  AtkSound;
    public string  BornSound;
    public string  DeathSound;
    public StrIntPair[]  itemGroupAndCount;
    public string  monsterId;

    public string  NameIds;
    public string  DesIds;

    public ItemGroupInfo[] GetItemGroup()
    {
        ItemGroupInfo[] itemGroups = new ItemGroupInfo[itemGroupAndCount.Length];
        for (int i = 0; i < itemGroupAndCount.Length; i++)
        {
            // Only the key of each pair is used; the count part is not read here.
            int id = DataManager.Instance.GetId<ItemGroupInfo>(itemGroupAndCount[i].key);
            ItemGroupInfo info = DataManager.Instance.GetData<ItemGroupInfo>(id);
            itemGroups[i] = info;
        }
        return itemGroups;
    }

    public ItemInfo GetItemInfo(int index)
    {
        // The whole group array is rebuilt on each call and then indexed, so index must be below
        // itemGroupAndCount.Length.
        ItemGroupInfo itemGroup = GetItemGroup()[index];
        // The picked value is used directly as an ItemInfo id, with no key lookup.
        int iId = itemGroup.group.RandomPick();

        ItemInfo item = DataManager.Instance.GetData<ItemInfo>(iId);
        return item;
    }

    public MonsterInfo GetMonsterInfo()
    {
        int id = DataManager.Instance.GetId<MonsterInfo>(monsterId);
        MonsterInfo info = DataManager.Instance.GetData<MonsterInfo>(id);
        return info;
    }

}

/// <summary>
/// Per-monster modifiers, resistances and event pairs, fetched by GetMonsterInfo through monsterId.
/// </summary>
public class MonsterInfo : DataItemInfo
{
    public float atkMod;
    public float hpMod;
    public string elementType;
    public float phyRes;
    public float windRes;
    public float earthRes;
    public float waterRes;
    public float fireRes;
    public string roundStart;
    public StrStrPair onAttack;
    public StrStrPair onAttack2;
    public StrStrPair beHit;
    public StrStrPair onDead;
}
