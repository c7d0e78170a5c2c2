/*
 * Holds the player's four equipment slots in a scene-wide singleton. It fills the slots from
 * EquipInfo table rows looked up by name and answers stat queries by combining the function values
 * of each filled slot. Awake registers the first instance, Instance exposes it, and OnDestroy
 * clears it again. EquipOn and SavedEquipOn replace the slot chosen by the row's part string;
 * EquipOn also tops up current HP by any max-HP gain and raises the HUD and equip-panel events.
 * The getters sum the per-slot numbers (resistances are multiplied instead), and the durability
 * methods take a point from at most one slot per call, emptying that slot at zero.
 */
using UnityEngine;


	public class LevelEquipManager : MonoBehaviour
{

		/// <summary>
		/// Set by the first Awake to run and cleared only when that same object is destroyed; read
		/// through Instance.
		/// </summary>
		private static LevelEquipManager __inst;
		/// <summary>
		/// A null slot means nothing is equipped there. Every method below tests a slot for null
		/// before reading it, and new code that reads the slots has to do the same.
		/// </summary>
		public EquipOnItem WeaponEquip;
		public EquipOnItem ShieldEquip;
		public EquipOnItem ArmorEquip;
		public EquipOnItem ToolsEquip;

		public LevelEquipManager ()
		{
		}

	

		/// <summary>
		/// A second instance only logs an error and is never registered, so __inst keeps pointing
		/// at the first one.
		/// </summary>
		void Awake ()
		{
				if (__inst != null) {
						Log.Error ("Instance of {0} has already exists in scene.({1})", GetType ().ToString (), __inst.gameObject.name);
				} else {
						__inst = this;
				}
		}

		void OnDestroy ()
		{
				// The identity check stops a duplicate's destruction from clearing the instance
				// that actually registered.
				if (__inst == this) {
						__inst = null;
				}
		}

		/// <summary>
		/// Returns null before any Awake has run and after the registered object is destroyed, so
		/// callers must expect that.
		/// </summary>
		public static LevelEquipManager Instance {
				get {
						return __inst;
				}
		}

		/// <summary>
		/// Empties all four slots. It raises no events and leaves HP untouched, so any UI refresh
		/// has to be triggered separately.
		/// </summary>
		public void Init ()
		{
				WeaponEquip = null;
				ShieldEquip = null;
				ArmorEquip = null;
				ToolsEquip = null;
		}

		/// <summary>
		/// Restores an item with a given durability instead of the table's default, which is how it
		/// differs from EquipOn. It does not adjust HP or raise UI events. A part string matching
		/// none of the four branches leaves every slot unchanged.
		/// </summary>
		public void SavedEquipOn (string name, int durability)
		{
				// The name is resolved to an id and then to its table row; each slot copies the
				// row's key, icon, loss type and both function/parameter pairs.
				int id = DataManager.Instance.GetId<EquipInfo> (name);
				EquipInfo equip = DataManager.Instance.GetData<EquipInfo> (id);
				// The row's part string picks the slot. A "trinket" row goes into ToolsEquip.
				if (equip.part == "weapon") {
						WeaponEquip = new EquipOnItem ();
						WeaponEquip.key = equip.key;
						WeaponEquip.Durability = durability;
						WeaponEquip.iconName = equip.iconName;
						WeaponEquip.DuraLossType = equip.duraLossType;

				
						WeaponEquip.Function1 = equip.function1;
						WeaponEquip.Fun1Para1 = equip.fun1Para1;

						WeaponEquip.Function2 = equip.function2;
						WeaponEquip.Fun2Para1 = equip.fun2Para1;
						return;
				}
				if (equip.part == "shield") {
						ShieldEquip = new EquipOnItem ();
						ShieldEquip.key = equip.key;
						ShieldEquip.Durability = durability;
						ShieldEquip.iconName = equip.iconName;
						ShieldEquip.DuraLossType = equip.duraLossType;



						ShieldEquip.Function1 = equip.function1;
						ShieldEquip.Fun1Para1 = equip.fun1Para1;
					
						ShieldEquip.Function2 = equip.function2;
						ShieldEquip.Fun2Para1 = equip.fun2Para1;
						return;
				}
				if (equip.part == "armor") {
						ArmorEquip = new EquipOnItem ();
						ArmorEquip.key = equip.key;
						ArmorEquip.Durability = durability;
						ArmorEquip.iconName = equip.iconName;
						ArmorEquip.DuraLossType = equip.duraLossType;


						ArmorEquip.Function1 = equip.function1;
						ArmorEquip.Fun1Para1 = equip.fun1Para1;
					
						ArmorEquip.Function2 = equip.function2;
						ArmorEquip.Fun2Para1 = equip.fun2Para1;
						return;
				}
				if (equip.part == "trinket") {
						ToolsEquip = new EquipOnItem ();
						ToolsEquip.key = equip.key;
						ToolsEquip.Durability = durability;
						ToolsEquip.iconName = equip.iconName;
						ToolsEquip.DuraLossType = equip.duraLossType;

						ToolsEquip.Function1 = equip.function1;
						ToolsEquip.Fun1Para1 = equip.fun1Para1;
					
						ToolsEquip.Function2 = equip.function2;
						ToolsEquip.Fun2Para1 = equip.fun2Para1;
						return;
				}
		}

		/// <summary>
		/// Equips a fresh item at the row's own durability, replacing whatever the slot held. Max
		/// HP is sampled before and after the change so that a max-HP gain also raises current HP.
		/// For example, 100 before and 120 after calls ChangeHP(20). A drop in max HP leaves
		/// current HP as it is.
		/// </summary>
		public void EquipOn (string name)
		{
				// This has to be read before the slot is replaced, or the comparison further down
				// has no earlier value to measure against.
				int preMaxHp = LevelManager.Instance.GetPlayer ().GetMaxHp ();
				int id = DataManager.Instance.GetId<EquipInfo> (name);
				EquipInfo equip = DataManager.Instance.GetData<EquipInfo> (id);
				// If the part matches none of the branches, no slot changes, but the HP comparison
				// and both events still run.
				if (equip.part == "weapon") {
						WeaponEquip = new EquipOnItem ();
						WeaponEquip.key = equip.key;
						WeaponEquip.Durability = equip.durability;
						WeaponEquip.iconName = equip.iconName;
						WeaponEquip.DuraLossType = equip.duraLossType;


						WeaponEquip.Function1 = equip.function1;
						WeaponEquip.Fun1Para1 = equip.fun1Para1;
					
						WeaponEquip.Function2 = equip.function2;
						WeaponEquip.Fun2Para1 = equip.fun2Para1;
				
				} else if (equip.part == "shield") {
						ShieldEquip = new EquipOnItem ();
						ShieldEquip.key = equip.key;
						ShieldEquip.Durability = equip.durability;
						ShieldEquip.iconName = equip.iconName;
						ShieldEquip.DuraLossType = equip.duraLossType;



						ShieldEquip.Function1 = equip.function1;
						ShieldEquip.Fun1Para1 = equip.fun1Para1;
					
						ShieldEquip.Function2 = equip.function2;
						ShieldEquip.Fun2Para1 = equip.fun2Para1;
				} else if (equip.part == "armor") {
						ArmorEquip = new EquipOnItem ();
						ArmorEquip.key = equip.key;
						ArmorEquip.Durability = equip.durability;
						ArmorEquip.iconName = equip.iconName;
						ArmorEquip.DuraLossType = equip.duraLossType;


						ArmorEquip.Function1 = equip.function1;
						ArmorEquip.Fun1Para1 = equip.fun1Para1;
					
						ArmorEquip.Function2 = equip.function2;
						ArmorEquip.Fun2Para1 = equip.fun2Para1;
				} else if (equip.part == "trinket") {
						ToolsEquip = new EquipOnItem ();
						ToolsEquip.key = equip.key;
						ToolsEquip.Durability = equip.durability;
						ToolsEquip.iconName = equip.iconName;
						ToolsEquip.DuraLossType = equip.duraLossType;

						ToolsEquip.Function1 = equip.function1;
						ToolsEquip.Fun1Para1 = equip.fun1Para1;
					
						ToolsEquip.Function2 = equip.function2;
						ToolsEquip.Fun2Para1 = equip.fun2Para1;
				}
				// Only a positive difference is applied; an equal or lower max HP skips ChangeHP.
				int curMaxHp = LevelManager.Instance.GetPlayer ().GetMaxHp ();
				if (curMaxHp > preMaxHp) {
						LevelManager.Instance.GetPlayer ().ChangeHP (curMaxHp - preMaxHp);
				}
				// Dispatched after the HP adjustment so listeners see the new totals.
				GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
				GameEventDispatcher.Instance.Call (EventNames.UpdatEquipPanel, new EventArgs ());
		}

		/// <summary>
		/// Each slot's HpInc is cast to int on its own before adding, so fractions are dropped per
		/// slot. Values of 1.5 and 2.7 give 1 + 2 = 3, not 4. With every slot empty the result is
		/// 0.
		/// </summary>
		public int GetEquipHpInc ()
		{
				int result = 0;

				result += WeaponEquip == null ? 0 : (int)WeaponEquip.GetFunctionNum ("HpInc");
				result += ShieldEquip == null ? 0 : (int)ShieldEquip.GetFunctionNum ("HpInc");
				result += ArmorEquip == null ? 0 : (int)ArmorEquip.GetFunctionNum ("HpInc");
				result += ToolsEquip == null ? 0 : (int)ToolsEquip.GetFunctionNum ("HpInc");
				return result;
		}

		/// <summary>
		/// Same per-slot int truncation as GetEquipHpInc, using the AtkInc key.
		/// </summary>
		public int GetEquipAtkInc ()
		{
				int result = 0;

				result += WeaponEquip == null ? 0 : (int)WeaponEquip.GetFunctionNum ("AtkInc");
				result += ShieldEquip == null ? 0 : (int)ShieldEquip.GetFunctionNum ("AtkInc");
				result += ArmorEquip == null ? 0 : (int)ArmorEquip.GetFunctionNum ("AtkInc");
				result += ToolsEquip == null ? 0 : (int)ToolsEquip.GetFunctionNum ("AtkInc");
				return result;
		}

		/// <summary>
		/// Same per-slot int truncation, using the DefInc key.
		/// </summary>
		public int GetEquipDefInc ()
		{
				int result = 0;

				result += WeaponEquip == null ? 0 : (int)WeaponEquip.GetFunctionNum ("DefInc");
				result += ShieldEquip == null ? 0 : (int)ShieldEquip.GetFunctionNum ("DefInc");
				result += ArmorEquip == null ? 0 : (int)ArmorEquip.GetFunctionNum ("DefInc");
				result += ToolsEquip == null ? 0 : (int)ToolsEquip.GetFunctionNum ("DefInc");
				return result;
		}

		/// <summary>
		/// Reads the EpCostInc key and truncates each slot's value to int before summing.
		/// </summary>
		public int GetEquipEpInc ()
		{
				int result = 0;

				result += WeaponEquip == null ? 0 : (int)WeaponEquip.GetFunctionNum ("EpCostInc");
				result += ShieldEquip == null ? 0 : (int)ShieldEquip.GetFunctionNum ("EpCostInc");
				result += ArmorEquip == null ? 0 : (int)ArmorEquip.GetFunctionNum ("EpCostInc");
				result += ToolsEquip == null ? 0 : (int)ToolsEquip.GetFunctionNum ("EpCostInc");
				return result;
		}

		/// <summary>
		/// Starts at 1 and multiplies by (1 - resist) for each filled slot. Resists of 0.2 and 0.5
		/// give 0.8 * 0.5 = 0.4, so resistances compound rather than add. Empty slots multiply by
		/// 1, and an element type not listed here returns 1 unchanged.
		/// </summary>
		public float GetResist (GameActor.ElementType type)
		{
				float result = 1;
				if (type == GameActor.ElementType.fire) {
						result *= WeaponEquip == null ? 1 : 1 - WeaponEquip.GetFunctionNum ("FireResist");
						result *= ShieldEquip == null ? 1 : 1 - ShieldEquip.GetFunctionNum ("FireResist");
						result *= ArmorEquip == null ? 1 : 1 - ArmorEquip.GetFunctionNum ("FireResist");
						result *= ToolsEquip == null ? 1 : 1 - ToolsEquip.GetFunctionNum ("FireResist");
				
				} else if (type == GameActor.ElementType.water) {
						result *= WeaponEquip == null ? 1 : 1 - WeaponEquip.GetFunctionNum ("WaterResist");
						result *= ShieldEquip == null ? 1 : 1 - ShieldEquip.GetFunctionNum ("WaterResist");
						result *= ArmorEquip == null ? 1 : 1 - ArmorEquip.GetFunctionNum ("WaterResist");
						result *= ToolsEquip == null ? 1 : 1 - ToolsEquip.GetFunctionNum ("WaterResist");
				} else if (type == GameActor.ElementType.earth) {
						result *= WeaponEquip == null ? 1 : 1 - WeaponEquip.GetFunctionNum ("EarthResist");
						result *= ShieldEquip == null ? 1 : 1 - ShieldEquip.GetFunctionNum ("EarthResist");
						result *= ArmorEquip == null ? 1 : 1 - ArmorEquip.GetFunctionNum ("EarthResist");
						result *= ToolsEquip == null ? 1 : 1 - ToolsEquip.GetFunctionNum ("EarthResist");
				} else if (type == GameActor.ElementType.wind) {
						result *= WeaponEquip == null ? 1 : 1 - WeaponEquip.GetFunctionNum ("WindResist");
						result *= ShieldEquip == null ? 1 : 1 - ShieldEquip.GetFunctionNum ("WindResist");
						result *= ArmorEquip == null ? 1 : 1 - ArmorEquip.GetFunctionNum ("WindResist");
						result *= ToolsEquip == null ? 1 : 1 - ToolsEquip.GetFunctionNum ("WindResist");
				}
				return result;
		}

		/// <summary>
		/// Returns true as soon as any filled slot reports first strike, checking weapon, shield,
		/// armor and tools in that order; false when every slot is empty or none reports it.
		/// </summary>
		public bool IsFirstStrike ()
		{
				if (WeaponEquip != null) {
						if (WeaponEquip.IsFirstStrike ()) {
								return true;
						}
				}
				if (ShieldEquip != null) {
						if (ShieldEquip.IsFirstStrike ()) {
								return true;
						}
				}
				if (ArmorEquip != null) {
						if (ArmorEquip.IsFirstStrike ()) {
								return true;
						}
				}
				if (ToolsEquip != null) {
						if (ToolsEquip.IsFirstStrike ()) {
								return true;
						}
				}
				return false;
		}

		/// <summary>
		/// Same early-exit scan as IsFirstStrike, asking each filled slot IsRangeStrike.
		/// </summary>
		public bool IsRangeStrike ()
		{
				if (WeaponEquip != null) {
						if (WeaponEquip.IsRangeStrike ()) {
								return true;
						}
				}
				if (ShieldEquip != null) {
						if (ShieldEquip.IsRangeStrike ()) {
								return true;
						}
				}
				if (ArmorEquip != null) {
						if (ArmorEquip.IsRangeStrike ()) {
								return true;
						}
				}
				if (ToolsEquip != null) {
						if (ToolsEquip.IsRangeStrike ()) {
								return true;
						}
				}
				return false;
		}

		/// <summary>
		/// A float sum over the filled slots, so fractional values survive, unlike the int getters;
		/// 0 when all slots are empty.
		/// </summary>
		public float GetLeech ()
		{
				float result = 0;
				result += WeaponEquip == null ? 0 : WeaponEquip.GetFunctionNum ("LeechByDmg");
				result += ShieldEquip == null ? 0 : ShieldEquip.GetFunctionNum ("LeechByDmg");
				result += ArmorEquip == null ? 0 : ArmorEquip.GetFunctionNum ("LeechByDmg");
				result += ToolsEquip == null ? 0 : ToolsEquip.GetFunctionNum ("LeechByDmg");

				return result;
		}

		/// <summary>
		/// Float sum of SelfDmgByDmg across the filled slots; 0 when none carry it.
		/// </summary>
		public float GetSelfDmgByDmg ()
		{
				float result = 0;
				result += WeaponEquip == null ? 0 : WeaponEquip.GetFunctionNum ("SelfDmgByDmg");
				result += ShieldEquip == null ? 0 : ShieldEquip.GetFunctionNum ("SelfDmgByDmg");
				result += ArmorEquip == null ? 0 : ArmorEquip.GetFunctionNum ("SelfDmgByDmg");
				result += ToolsEquip == null ? 0 : ToolsEquip.GetFunctionNum ("SelfDmgByDmg");
				
				return result;
		
		}

		/// <summary>
		/// Float sum of ThornByDmg across the filled slots.
		/// </summary>
		public float GetThornByDmg ()
		{
				float result = 0;
				result += WeaponEquip == null ? 0 : WeaponEquip.GetFunctionNum ("ThornByDmg");
				result += ShieldEquip == null ? 0 : ShieldEquip.GetFunctionNum ("ThornByDmg");
				result += ArmorEquip == null ? 0 : ArmorEquip.GetFunctionNum ("ThornByDmg");
				result += ToolsEquip == null ? 0 : ToolsEquip.GetFunctionNum ("ThornByDmg");
				
				return result;
		
		}

		/// <summary>
		/// Float sum of the HpLoss1Per2Atk values across the filled slots.
		/// </summary>
		public float GetHpLoss1Per2Atk ()
		{
				float result = 0;
				result += WeaponEquip == null ? 0 : WeaponEquip.GetFunctionNum ("HpLoss1Per2Atk");
				result += ShieldEquip == null ? 0 : ShieldEquip.GetFunctionNum ("HpLoss1Per2Atk");
				result += ArmorEquip == null ? 0 : ArmorEquip.GetFunctionNum ("HpLoss1Per2Atk");
				result += ToolsEquip == null ? 0 : ToolsEquip.GetFunctionNum ("HpLoss1Per2Atk");
				
				return result;
		}

		/// <summary>
		/// The percentage getters add their values rather than compounding them: 0.1 and 0.15 give
		/// 0.25.
		/// </summary>
		public float  GetEquipAtkIncPer ()
		{
				float result = 0;
				result += WeaponEquip == null ? 0 : WeaponEquip.GetFunctionNum ("AtkIncPer");
				result += ShieldEquip == null ? 0 : ShieldEquip.GetFunctionNum ("AtkIncPer");
				result += ArmorEquip == null ? 0 : ArmorEquip.GetFunctionNum ("AtkIncPer");
				result += ToolsEquip == null ? 0 : ToolsEquip.GetFunctionNum ("AtkIncPer");
		
				return result;
		}
		/// <summary>
		/// Additive float sum of DefIncPer across the filled slots.
		/// </summary>
		public float GetEquipDefIncPer ()
		{
			float result = 0;
				result += WeaponEquip == null ? 0 : WeaponEquip.GetFunctionNum ("DefIncPer");
			result += ShieldEquip == null ? 0 : ShieldEquip.GetFunctionNum ("DefIncPer");
			result += ArmorEquip == null ? 0 : ArmorEquip.GetFunctionNum ("DefIncPer");
			result += ToolsEquip == null ? 0 : ToolsEquip.GetFunctionNum ("DefIncPer");
			
			return result;
		}
		/// <summary>
		/// Additive float sum of HpIncPer across the filled slots.
		/// </summary>
		public float GetEquipHpIncPer ()
		{
			float result = 0;
			result += WeaponEquip == null ? 0 : WeaponEquip.GetFunctionNum ("HpIncPer");
			result += ShieldEquip == null ? 0 : ShieldEquip.GetFunctionNum ("HpIncPer");
			result += ArmorEquip == null ? 0 : ArmorEquip.GetFunctionNum ("HpIncPer");
			result += ToolsEquip == null ? 0 : ToolsEquip.GetFunctionNum ("HpIncPer");
			
			return result;
		}
		/// <summary>
		/// Truncates each slot's SightInc value to int before adding, as the other int getters do.
		/// </summary>
		public int GetEquipSightInc(){
			int result = 0;
			
			result += WeaponEquip == null ? 0 : (int)WeaponEquip.GetFunctionNum ("SightInc");
			result += ShieldEquip == null ? 0 : (int)ShieldEquip.GetFunctionNum ("SightInc");
			result += ArmorEquip == null ? 0 : (int)ArmorEquip.GetFunctionNum ("SightInc");
			result += ToolsEquip == null ? 0 : (int)ToolsEquip.GetFunctionNum ("SightInc");
			return result;
		}

		/// <summary>
		/// Maps a resource type to a function key. "food" reads MeatGetInc and "coin" reads
		/// GoldGetInc; the others use the matching capitalized name. An unrecognized type returns
		/// 0, and the debug log line is still written.
		/// </summary>
		public int GetExtraInc (string type)
		{
				int result = 0;
				if (type == "wood") {
						result += WeaponEquip == null ? 0 : (int)WeaponEquip.GetFunctionNum ("WoodGetInc");
						result += ShieldEquip == null ? 0 : (int)ShieldEquip.GetFunctionNum ("WoodGetInc");
						result += ArmorEquip == null ? 0 : (int)ArmorEquip.GetFunctionNum ("WoodGetInc");
						result += ToolsEquip == null ? 0 : (int)ToolsEquip.GetFunctionNum ("WoodGetInc");
				
				} else if (type == "metal") {
						result += WeaponEquip == null ? 0 : (int)WeaponEquip.GetFunctionNum ("MetalGetInc");
						result += ShieldEquip == null ? 0 : (int)ShieldEquip.GetFunctionNum ("MetalGetInc");
						result += ArmorEquip == null ? 0 : (int)ArmorEquip.GetFunctionNum ("MetalGetInc");
						result += ToolsEquip == null ? 0 : (int)ToolsEquip.GetFunctionNum ("MetalGetInc");
				} else if (type == "silk") {
						result += WeaponEquip == null ? 0 : (int)WeaponEquip.GetFunctionNum ("SilkGetInc");
						result += ShieldEquip == null ? 0 : (int)ShieldEquip.GetFunctionNum ("SilkGetInc");
						result += ArmorEquip == null ? 0 : (int)ArmorEquip.GetFunctionNum ("SilkGetInc");
						result += ToolsEquip == null ? 0 : (int)ToolsEquip.GetFunctionNum ("SilkGetInc");
				} else if (type == "food") {
						result += WeaponEquip == null ? 0 : (int)WeaponEquip.GetFunctionNum ("MeatGetInc");
						result += ShieldEquip == null ? 0 : (int)ShieldEquip.GetFunctionNum ("MeatGetInc");
						result += ArmorEquip == null ? 0 : (int)ArmorEquip.GetFunctionNum ("MeatGetInc");
						result += ToolsEquip == null ? 0 : (int)ToolsEquip.GetFunctionNum ("MeatGetInc");
				} else if (type == "gem") {
						result += WeaponEquip == null ? 0 : (int)WeaponEquip.GetFunctionNum ("GemGetInc");
						result += ShieldEquip == null ? 0 : (int)ShieldEquip.GetFunctionNum ("GemGetInc");
						result += ArmorEquip == null ? 0 : (int)ArmorEquip.GetFunctionNum ("GemGetInc");
						result += ToolsEquip == null ? 0 : (int)ToolsEquip.GetFunctionNum ("GemGetInc");
				} else if (type == "coin") {
						result += WeaponEquip == null ? 0 : (int)WeaponEquip.GetFunctionNum ("GoldGetInc");
						result += ShieldEquip == null ? 0 : (int)ShieldEquip.GetFunctionNum ("GoldGetInc");
						result += ArmorEquip == null ? 0 : (int)ArmorEquip.GetFunctionNum ("GoldGetInc");
						result += ToolsEquip == null ? 0 : (int)ToolsEquip.GetFunctionNum ("GoldGetInc");
				}
				Log.Debug ("Extra Inc Type: " + type + "    Num: " + result);
				return result;
		}

		/// <summary>
		/// Charges a point to the first slot whose DuraLossType equals type, checked in the order
		/// tools, weapon, shield, armor, so at most one slot loses durability per call. A slot that
		/// falls to zero or below is emptied, and then both the panel and the HUD are refreshed.
		/// </summary>
		public void ReduceDurability (string type)
		{
				if (ToolsEquip != null) {
						if (ToolsEquip.DuraLossType == type) {
								ToolsEquip.Durability--;
								if (ToolsEquip.Durability <= 0) {
										ToolsEquip = null;
								}
								GameEventDispatcher.Instance.Call (EventNames.UpdatEquipPanel, new EventArgs ());
								GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
								return;
						}
				} 
				// Reached only when the tools slot is empty or has a different loss type.
				if (WeaponEquip != null) {
						if (WeaponEquip.DuraLossType == type) {
								WeaponEquip.Durability--;
								if (WeaponEquip.Durability <= 0) {
										WeaponEquip = null;
								}
								GameEventDispatcher.Instance.Call (EventNames.UpdatEquipPanel, new EventArgs ());
								GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
								return;
						}
				} 
				if (ShieldEquip != null) {
						if (ShieldEquip.DuraLossType == type) {
								ShieldEquip.Durability--;
								if (ShieldEquip.Durability <= 0) {
										ShieldEquip = null;
								}
								GameEventDispatcher.Instance.Call (EventNames.UpdatEquipPanel, new EventArgs ());
								GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
								return;
						}
				} 
				if (ArmorEquip != null) {
						if (ArmorEquip.DuraLossType == type) {
								ArmorEquip.Durability--;
								if (ArmorEquip.Durability <= 0) {
										ArmorEquip = null;
								}
								GameEventDispatcher.Instance.Call (EventNames.UpdatEquipPanel, new EventArgs ());
								GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
								return;
						}
				}
				// With no matching slot, only the HUD event fires.
				GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
		}

		/// <summary>
		/// Affects only the weapon and raises only the equip-panel event, not the HUD one; nothing
		/// happens when the slot is empty.
		/// </summary>
		public void ReduceWeaponDurability ()
		{
				if (WeaponEquip != null) {
						WeaponEquip.Durability--;
						if (WeaponEquip.Durability <= 0) {
								WeaponEquip = null;
						}
						GameEventDispatcher.Instance.Call (EventNames.UpdatEquipPanel, new EventArgs ());
				}
		}

		/// <summary>
		/// The shield takes the point when one is equipped; armor is charged only when there is no
		/// shield. With neither, nothing changes and no event is raised.
		/// </summary>
		public void ReduceShieldOrArmorDurability ()
		{
				if (ShieldEquip != null) {
						ShieldEquip.Durability--;
						if (ShieldEquip.Durability <= 0) {
								ShieldEquip = null;
						}
						GameEventDispatcher.Instance.Call (EventNames.UpdatEquipPanel, new EventArgs ());
						return;
				}
				if (ArmorEquip != null) {
						ArmorEquip.Durability--;
						if (ArmorEquip.Durability <= 0) {
								ArmorEquip = null;
						}
						GameEventDispatcher.Instance.Call (EventNames.UpdatEquipPanel, new EventArgs ());
						return;
				}
		}

		/// <summary>
		/// Affects only the tools slot, emptying it at zero or below and refreshing the equip
		/// panel.
		/// </summary>
		public void ReduceToolsDurability ()
		{
				if (ToolsEquip != null) {
						ToolsEquip.Durability--;
						if (ToolsEquip.Durability <= 0) {
								ToolsEquip = null;
						}
						GameEventDispatcher.Instance.Call (EventNames.UpdatEquipPanel, new EventArgs ());
				}
		}

		/// <summary>
		/// The overload without a type charges the first filled slot in the order weapon, shield,
		/// armor, tools, whatever its DuraLossType. The order differs from the typed overload,
		/// which checks tools first. With all slots empty it does nothing and raises no event.
		/// </summary>
		public void ReduceDurability ()
		{
				if (WeaponEquip != null) {
						WeaponEquip.Durability--;
						if (WeaponEquip.Durability <= 0) {
								WeaponEquip = null;
						}
						GameEventDispatcher.Instance.Call (EventNames.UpdatEquipPanel, new EventArgs ());
						return;
				} 
				if (ShieldEquip != null) {
						ShieldEquip.Durability--;
						if (ShieldEquip.Durability <= 0) {
								ShieldEquip = null;
						}
						GameEventDispatcher.Instance.Call (EventNames.UpdatEquipPanel, new EventArgs ());
						return;
				}
				if (ArmorEquip != null) {
						ArmorEquip.Durability--;
						if (ArmorEquip.Durability <= 0) {
								ArmorEquip = null;
						}
						GameEventDispatcher.Instance.Call (EventNames.UpdatEquipPanel, new EventArgs ());
						return;
				}
				if (ToolsEquip != null) {
						ToolsEquip.Durability--;
						if (ToolsEquip.Durability <= 0) {
								ToolsEquip = null;
						}
						GameEventDispatcher.Instance.Call (EventNames.UpdatEquipPanel, new EventArgs ());
						return;
				}
		}
}
