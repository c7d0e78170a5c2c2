/*
 * Converts a SavePetDataItem to and from ES2 save data: petID, curStar and curExp are written in
 * that order and read back in the same order, either into a new instance or an existing one.
 */
using UnityEngine;

public class ES2UserType_SavePetDataItem : ES2Type
{
	public ES2UserType_SavePetDataItem() : base(typeof(SavePetDataItem))
	{}

	public override void Write(object obj, ES2Writer writer)
	{
		SavePetDataItem data = (SavePetDataItem)obj;
		writer.Write(data.petID);
		writer.Write(data.curStar);
		writer.Write(data.curExp);
	}

	public override object Read(ES2Reader reader)
	{
		SavePetDataItem data = new SavePetDataItem();
		Read(reader, data);
		return data;
	}
	
	public override void Read(ES2Reader reader, object c)
	{
		SavePetDataItem data = (SavePetDataItem)c;
		// The reads must match Write's order and types (string, int, int); changing one side alone
		// makes old saves read incorrectly.
		data.petID = reader.Read<System.String>();
		data.curStar = reader.Read<System.Int32>();
		data.curExp = reader.Read<System.Int32>();
	}
}
