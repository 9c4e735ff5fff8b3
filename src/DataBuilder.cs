/*
 * Converts a tree of Data objects to and from the protocol buffers wire format by hand, with one
 * static Write and one static Read overload per type. The TypeModel base maps a runtime type to an
 * integer key through GetKeyImpl, then calls Serialize or Deserialize, whose switches cast the
 * value and pick the matching overload. Nested objects bypass those switches: each Write or Read
 * calls the next overload directly between StartSubItem and EndSubItem, so a Root is handled as
 * one recursive walk down to its levels and their parts. Each Read fills the object it is given,
 * or builds one when given null.
 */
using System;
using ProtoBuf.Meta;
using Data;

/// <summary>
/// Hand-built TypeModel for the Data types. Every Write and Read pair must use the same field
/// numbers and wire types, otherwise data written earlier will no longer read back.
/// </summary>
public sealed class DataBuilder : TypeModel {

	/// <summary>
	/// The constructor sets nothing up. The only state the model uses is the static knownTypes
	/// table, so every instance behaves the same.
	/// </summary>
	public DataBuilder() {}
	
	/// <summary>
	/// Position in this array is the model key: GetKeyImpl returns the index and
	/// Serialize/Deserialize switch on the same numbers, so inserting, removing or reordering a
	/// type shifts every key after it and the switches must be renumbered to match.
	/// </summary>
	private static readonly Type[] knownTypes = new Type[] {
		typeof(Data.CreateCondition), typeof(Data.GameData), typeof(Data.Goal), typeof(Data.Item), typeof(Data.JennyGift), typeof(Data.LevelData), typeof(Data.LimitCondition), typeof(Data.MapData), typeof(Data.RegenProbability), typeof(Data.Root), typeof(Data.SaveData), typeof(Data.SpawnData), typeof(Data.StarTakeCondition)};
	
	/// <summary>
	/// Emits touch as field 1 and key as field 100, in that order. obj must not be null, because
	/// its GetType call runs first. The nested callers in this class check for null before calling.
	/// </summary>
	private static void Write(Data.CreateCondition obj, global::ProtoBuf.ProtoWriter writer) {
		// Only the exact type is accepted: a subclass would lose its extra fields, so it throws
		// rather than writing a partial object.
		if (obj.GetType() != typeof(Data.CreateCondition)) ThrowUnexpectedSubtype(typeof(Data.CreateCondition), obj.GetType());
		int val;
		val = obj.touch;
		// Zero is not written, so on read it is left at whatever the constructor sets. If
		// Data.CreateCondition ever initialises touch to something other than 0, a stored 0 will
		// not round-trip. The same rule holds for every default-skipped int and bool in this
		// class.
		if (val != default(int)) {
			// The header pairs field number 1 with the Variant wire type, and WriteInt32 then
			// encodes the value as a varint. Under the standard protobuf varint rules a small
			// positive count takes one byte, while a negative value takes ten.
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		string strVal;
		strVal = obj.key;
		// Null is skipped but an empty string is written, so the two stay distinct after a round
		// trip.
		if (strVal != null) {
			// Field 100 is used for key in every type here that has one, kept apart from the low
			// numbers so new fields can be added below it.
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, writer);
			// WriteString writes a length prefix followed by the string's UTF-8 bytes, so an empty
			// key still produces a header and a zero length.
			global::ProtoBuf.ProtoWriter.WriteString(strVal, writer);
		}
	}
	
	/// <summary>
	/// Fills obj when a caller passes one, so fields absent from the message keep their current
	/// values. When obj is null, a CreateCondition is built on the first field. Fields may arrive
	/// in any order, and a repeated scalar field simply overwrites, so the last touch read wins.
	/// </summary>
	private static Data.CreateCondition Read(Data.CreateCondition obj, global::ProtoBuf.ProtoReader reader) {
		int fieldNumber;
		// ReadFieldHeader returns 0 at the end of the current message. Inside a nested message
		// that end is the length limit set by the caller's StartSubItem, so the loop stops at its
		// own sub-message boundary.
		while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
			switch (fieldNumber) {
			case 1: 
				// The object is only created once a field header has been read, and NoteObject
				// registers it with the reader straight after construction, before any of its
				// fields are assigned.
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.CreateCondition(), reader);
				int val = reader.ReadInt32();
				// The value is stored with no range check, so any int32 from the data is accepted,
				// including negatives.
				obj.touch = val;
				break;
			case 100: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.CreateCondition(), reader);
				string strVal = reader.ReadString();
				// A null read leaves the current key untouched instead of clearing it.
				if (strVal != null) obj.key = strVal;
				break;
			
			// Unknown field numbers are skipped, so data from a model with extra fields still
			// loads and those fields are dropped.
			default:
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.CreateCondition(), reader);
				reader.SkipField();
				break;
			}
		}
		// An empty message still yields a new object, so Read never returns null.
		if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.CreateCondition(), reader);
		return obj;
	}
	
	/// <summary>
	/// GameData carries only its key. If the type has other members, nothing here writes them, so
	/// they come back with whatever the constructor sets.
	/// </summary>
	private static void Write(Data.GameData obj, global::ProtoBuf.ProtoWriter writer) {
		if (obj.GetType() != typeof(Data.GameData)) ThrowUnexpectedSubtype(typeof(Data.GameData), obj.GetType());
		string strVal;
		strVal = obj.key;
		if (strVal != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, writer);
			global::ProtoBuf.ProtoWriter.WriteString(strVal, writer);
		}
	}
	
	/// <summary>
	/// Same loop shape as the CreateCondition reader, with key at field 100 as the only recognised
	/// field.
	/// </summary>
	private static Data.GameData Read(Data.GameData obj, global::ProtoBuf.ProtoReader reader) {
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
			switch (fieldNumber) {
			case 100: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.GameData(), reader);
				string strVal = reader.ReadString();
				if (strVal != null) obj.key = strVal;
				break;
			
			default:
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.GameData(), reader);
				reader.SkipField();
				break;
			}
		}
		if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.GameData(), reader);
		return obj;
	}
	
	/// <summary>
	/// Writes type and detailType as ints 1 and 2, the isOnce, isAccumulation and allowMultiColor
	/// flags as 3, 4 and 6, targetValue as 5, and key as 100, all in ascending field order.
	/// </summary>
	private static void Write(Data.Goal obj, global::ProtoBuf.ProtoWriter writer) {
		if (obj.GetType() != typeof(Data.Goal)) ThrowUnexpectedSubtype(typeof(Data.Goal), obj.GetType());
		// val and boolVal are reused for every int and bool field in turn. Each assignment is
		// followed by its own default check before the next field overwrites the local.
		int val;
		bool boolVal;
		val = obj.type;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.detailType;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		boolVal = obj.isOnce;
		// A false flag is left out just like a zero int, so a Goal whose flags are all false
		// writes none of fields 3, 4 and 6.
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
			// WriteBoolean sends true as the varint 1. Only true reaches this line, because the
			// default check above filters out false.
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
		boolVal = obj.isAccumulation;
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
		val = obj.targetValue;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		boolVal = obj.allowMultiColor;
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
		string strVal;
		strVal = obj.key;
		if (strVal != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, writer);
			global::ProtoBuf.ProtoWriter.WriteString(strVal, writer);
		}
	}
	
	/// <summary>
	/// Each case number here must equal the header number used in the matching Write. The bool
	/// cases must read with ReadBoolean to match the WriteBoolean calls.
	/// </summary>
	private static Data.Goal Read(Data.Goal obj, global::ProtoBuf.ProtoReader reader) {
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
			switch (fieldNumber) {
			case 1: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Goal(), reader);
				// val is declared in case 1 but also used in cases 2 and 5. C# gives the whole
				// switch block a single scope, so those later cases compile only because each
				// assigns val before reading it. Moving or removing this declaration breaks them.
				int val = reader.ReadInt32();
				obj.type = val;
				break;
			case 2: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Goal(), reader);
				val = reader.ReadInt32();
				obj.detailType = val;
				break;
			case 3: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Goal(), reader);
				// boolVal is declared here and reused in cases 4 and 6, under the same shared
				// switch scope as val.
				bool boolVal = reader.ReadBoolean();
				obj.isOnce = boolVal;
				break;
			case 4: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Goal(), reader);
				boolVal = reader.ReadBoolean();
				obj.isAccumulation = boolVal;
				break;
			case 5: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Goal(), reader);
				val = reader.ReadInt32();
				obj.targetValue = val;
				break;
			case 6: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Goal(), reader);
				boolVal = reader.ReadBoolean();
				obj.allowMultiColor = boolVal;
				break;
			case 100: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Goal(), reader);
				string strVal = reader.ReadString();
				if (strVal != null) obj.key = strVal;
				break;
			
			default:
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Goal(), reader);
				reader.SkipField();
				break;
			}
		}
		if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Goal(), reader);
		return obj;
	}
	
	/// <summary>
	/// Item is five independent flags plus key. Each flag has its own field number from 1 to 5, so
	/// they are not combined into a single value.
	/// </summary>
	private static void Write(Data.Item obj, global::ProtoBuf.ProtoWriter writer) {
		if (obj.GetType() != typeof(Data.Item)) ThrowUnexpectedSubtype(typeof(Data.Item), obj.GetType());
		bool boolVal;
		boolVal = obj.isMarshmallowPop;
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
		boolVal = obj.isCandyCorn;
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
		boolVal = obj.isRocketChocolate;
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
		boolVal = obj.isUfo;
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
		boolVal = obj.isPalletCookie;
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
		string strVal;
		strVal = obj.key;
		if (strVal != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, writer);
			global::ProtoBuf.ProtoWriter.WriteString(strVal, writer);
		}
	}
	
	/// <summary>
	/// Fields are read back by number. For example, a message holding only field 4 yields an Item
	/// whose isUfo is true and whose other flags keep their constructor or existing values.
	/// </summary>
	private static Data.Item Read(Data.Item obj, global::ProtoBuf.ProtoReader reader) {
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
			switch (fieldNumber) {
			case 1: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Item(), reader);
				// boolVal is declared in case 1 and serves cases 2 to 5 below, through the shared
				// switch scope.
				bool boolVal = reader.ReadBoolean();
				obj.isMarshmallowPop = boolVal;
				break;
			case 2: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Item(), reader);
				boolVal = reader.ReadBoolean();
				obj.isCandyCorn = boolVal;
				break;
			case 3: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Item(), reader);
				boolVal = reader.ReadBoolean();
				obj.isRocketChocolate = boolVal;
				break;
			case 4: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Item(), reader);
				boolVal = reader.ReadBoolean();
				obj.isUfo = boolVal;
				break;
			case 5: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Item(), reader);
				boolVal = reader.ReadBoolean();
				obj.isPalletCookie = boolVal;
				break;
			case 100: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Item(), reader);
				string strVal = reader.ReadString();
				if (strVal != null) obj.key = strVal;
				break;
			
			default:
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Item(), reader);
				reader.SkipField();
				break;
			}
		}
		if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Item(), reader);
		return obj;
	}
	
	/// <summary>
	/// Writes type as field 1, howManyGift as field 2 and key as field 100. A zero type or count is
	/// left out.
	/// </summary>
	private static void Write(Data.JennyGift obj, global::ProtoBuf.ProtoWriter writer) {
		if (obj.GetType() != typeof(Data.JennyGift)) ThrowUnexpectedSubtype(typeof(Data.JennyGift), obj.GetType());
		int val;
		val = obj.type;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.howManyGift;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		string strVal;
		strVal = obj.key;
		if (strVal != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, writer);
			global::ProtoBuf.ProtoWriter.WriteString(strVal, writer);
		}
	}
	
	/// <summary>
	/// val is declared in case 1 and reused by case 2. A message carrying field 2 twice keeps the
	/// last howManyGift.
	/// </summary>
	private static Data.JennyGift Read(Data.JennyGift obj, global::ProtoBuf.ProtoReader reader) {
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
			switch (fieldNumber) {
			case 1: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.JennyGift(), reader);
				int val = reader.ReadInt32();
				obj.type = val;
				break;
			case 2: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.JennyGift(), reader);
				val = reader.ReadInt32();
				obj.howManyGift = val;
				break;
			case 100: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.JennyGift(), reader);
				string strVal = reader.ReadString();
				if (strVal != null) obj.key = strVal;
				break;
			
			default:
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.JennyGift(), reader);
				reader.SkipField();
				break;
			}
		}
		if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.JennyGift(), reader);
		return obj;
	}
	
	/// <summary>
	/// Writes every LevelData field in ascending number from 1 to 20, then key as 100. Scalars are
	/// skipped at their default, nested objects when null, and arrays are written element by
	/// element. The locals are declared up front and reused, so token is overwritten by each
	/// sub-message and must be ended before the next one starts.
	/// </summary>
	private static void Write(Data.LevelData obj, global::ProtoBuf.ProtoWriter writer) {
		if (obj.GetType() != typeof(Data.LevelData)) ThrowUnexpectedSubtype(typeof(Data.LevelData), obj.GetType());
		int val;
		global::ProtoBuf.SubItemToken token;
		Data.Item item;
		bool boolVal;
		Data.Goal[] goals;
		int i;
		Data.LimitCondition limitCondition;
		Data.RegenProbability regenProbability;
		Data.StarTakeCondition starTakeCondition;
		Data.CreateCondition createCondition;
		Data.MapData mapData;
		Data.SpawnData[] spawnArr;
		int[] colors;
		Data.JennyGift jennyGift;
		string strVal;
		val = obj.stage;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		// A nested message is written with the String wire type, which marks it as
		// length-delimited; StartSubItem and EndSubItem supply that length, so each Start must be
		// matched by an End.
		item = obj.item;
		if (item != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
			token = global::ProtoBuf.ProtoWriter.StartSubItem(item, writer);
			// The Item overload is chosen at compile time from the static type of item, so the
			// nested call needs no key lookup or cast.
			Write(item, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		boolVal = obj.isRegeneration;
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
		// Each non-null Goal becomes its own field 4 entry with its own header and length. The
		// array is therefore written unpacked, and the entries keep their order.
		goals = obj.goal;
		if (goals != null) {
			// Null entries are skipped, so an array with a null in it comes back shorter and later
			// elements move to lower indexes.
			for (i = 0; i < goals.Length; i++) {
				Data.Goal goal;
				goal = goals[i];
				if (goal != null) {
					global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, writer);
					token = global::ProtoBuf.ProtoWriter.StartSubItem(goal, writer);
					Write(goal, writer);
					global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
				}
			}
		}
		// Fields 5 to 9 follow the same pattern: check for null, then open a sub-message and call
		// the overload for that field's type.
		limitCondition = obj.limitCondition;
		if (limitCondition != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, writer);
			token = global::ProtoBuf.ProtoWriter.StartSubItem(limitCondition, writer);
			Write(limitCondition, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		// easy and normal share the RegenProbability type and are told apart only by field numbers
		// 6 and 7.
		regenProbability = obj.easyRegenProbability;
		if (regenProbability != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, writer);
			token = global::ProtoBuf.ProtoWriter.StartSubItem(regenProbability, writer);
			Write(regenProbability, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		regenProbability = obj.normalRegenProbability;
		if (regenProbability != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, writer);
			token = global::ProtoBuf.ProtoWriter.StartSubItem(regenProbability, writer);
			Write(regenProbability, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		starTakeCondition = obj.starTakeCondition;
		if (starTakeCondition != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, writer);
			token = global::ProtoBuf.ProtoWriter.StartSubItem(starTakeCondition, writer);
			Write(starTakeCondition, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		createCondition = obj.createCondition;
		if (createCondition != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, writer);
			token = global::ProtoBuf.ProtoWriter.StartSubItem(createCondition, writer);
			Write(createCondition, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		boolVal = obj.isSpecialStage;
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
		// blocker, layer, blockerLife and the two teleporter maps all use MapData, so only the
		// field number (11, 12, 13, 17, 18) says which map is which.
		mapData = obj.blocker;
		if (mapData != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, writer);
			token = global::ProtoBuf.ProtoWriter.StartSubItem(mapData, writer);
			Write(mapData, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		mapData = obj.layer;
		if (mapData != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.String, writer);
			token = global::ProtoBuf.ProtoWriter.StartSubItem(mapData, writer);
			Write(mapData, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		mapData = obj.blockerLife;
		if (mapData != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.String, writer);
			token = global::ProtoBuf.ProtoWriter.StartSubItem(mapData, writer);
			Write(mapData, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		spawnArr = obj.spawnDataArray;
		if (spawnArr != null) {
			// Null entries are skipped as in goal, so reading back compacts the array.
			for (i = 0; i < spawnArr.Length; i++) {
				Data.SpawnData spawnData;
				spawnData = spawnArr[i];
				if (spawnData != null) {
					global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.String, writer);
					token = global::ProtoBuf.ProtoWriter.StartSubItem(spawnData, writer);
					Write(spawnData, writer);
					global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
				}
			}
		}
		// isSimpleShiningCube at field 15 is independent of the colour list at field 16. The list
		// below is written whether this flag is true or false.
		boolVal = obj.isSimpleShiningCube;
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
		colors = obj.simpleShiningCubeColorList;
		if (colors != null) {
			// Every value is written, zeros included, so the list keeps its length and order when
			// read back.
			for (i = 0; i < colors.Length; i++) {
				val = colors[i];
				// The header is repeated before each value, which gives the unpacked form. Three
				// colours produce three field 16 headers in a row.
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(16, global::ProtoBuf.WireType.Variant, writer);
				global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
			}
		}
		mapData = obj.inTelePorterMap;
		if (mapData != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(17, global::ProtoBuf.WireType.String, writer);
			token = global::ProtoBuf.ProtoWriter.StartSubItem(mapData, writer);
			Write(mapData, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		mapData = obj.outTelePorterMap;
		if (mapData != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(18, global::ProtoBuf.WireType.String, writer);
			token = global::ProtoBuf.ProtoWriter.StartSubItem(mapData, writer);
			Write(mapData, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		// jennyGift is field 19, written as a nested message like the other object fields.
		jennyGift = obj.jennyGift;
		if (jennyGift != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(19, global::ProtoBuf.WireType.String, writer);
			token = global::ProtoBuf.ProtoWriter.StartSubItem(jennyGift, writer);
			Write(jennyGift, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		// backgroundImageNum is field 20, and a zero is not written.
		val = obj.backgroundImageNum;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(20, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		// key comes last because 100 is the highest number used. The reader does not depend on
		// this order.
		strVal = obj.key;
		if (strVal != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, writer);
			global::ProtoBuf.ProtoWriter.WriteString(strVal, writer);
		}
	}
	
	/// <summary>
	/// Builds or fills a LevelData one field at a time. Nested objects are read into the instance
	/// already on obj, while the three arrays are extended with whatever entries arrive. For a
	/// level inside a Root, the loop ends at the length given by Root's StartSubItem.
	/// </summary>
	private static Data.LevelData Read(Data.LevelData obj, global::ProtoBuf.ProtoReader reader) {
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
			switch (fieldNumber) {
			case 1: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				int val = reader.ReadInt32();
				obj.stage = val;
				break;
			case 2: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				// The existing item is passed in so that a repeated field 2 merges into it rather
				// than replacing it; only when there is none does the nested Read create one.
				Data.Item item = obj.item;
				// StartSubItem reads the length prefix and limits the reader to that many bytes,
				// so the nested Read stops at the end of the sub-message. EndSubItem then restores
				// the outer limit, which is why the two calls must always be paired.
				global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				item = Read(item, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				// The nested Read never returns null, so this always assigns: either the same
				// instance that was passed in, or a newly built Item.
				if (item != null) obj.item = item;
				break;
			case 3: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				bool boolVal = reader.ReadBoolean();
				obj.isRegeneration = boolVal;
				break;
			case 4: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				// goals holds the existing array, if there is one, so the new entries can be
				// placed after it.
				Data.Goal[] goals = obj.goal;
				Data.Goal value;
				System.Collections.Generic.List<Data.Goal> list = new System.Collections.Generic.List<Data.Goal>();
				// The current field number is captured so that TryReadFieldHeader below consumes
				// the next header only when it is field 4 again. Any other header is left for the
				// outer loop to read.
				int goalField = reader.FieldNumber;
				do {
					subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
					// Each element is read into a fresh object and added even when it is empty, so
					// an element written with no fields still yields a Goal with default values.
					value = Read((Data.Goal)null, reader);
					global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
					list.Add(value);
				} while (reader.TryReadFieldHeader(goalField));
				// Repeated fields append to whatever array is already on the object instead of
				// replacing it, so a run split by other fields, or a merge into an existing
				// LevelData, concatenates. Example: two existing goals plus three read here give
				// an array of five.
				Data.Goal[] oldGoals = goals;
				// offset is the number of goals already present, or 0 when the array is null. It
				// marks where the new entries start in the combined array.
				int offset = oldGoals == null ? 0 : oldGoals.Length;
				Data.Goal[] newGoals = new Data.Goal[offset + list.Count];
				// Copying is skipped when there were no earlier goals, which also avoids passing a
				// null source to Array.Copy.
				if (offset != 0) System.Array.Copy(oldGoals, 0, newGoals, 0, offset);
				list.CopyTo(newGoals, offset);
				goals = newGoals;
				// newGoals was just allocated, so goals is never null here and the field is always
				// replaced by the combined array.
				if (goals != null) obj.goal = goals;
				break;
			case 5: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				Data.LimitCondition limitCondition = obj.limitCondition;
				subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				limitCondition = Read(limitCondition, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				if (limitCondition != null) obj.limitCondition = limitCondition;
				break;
			case 6: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				// easyRegenProbability is read into whatever instance is already there. Two field
				// 6 messages are therefore combined into one object rather than the second
				// replacing the first.
				Data.RegenProbability regenProbability = obj.easyRegenProbability;
				subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				regenProbability = Read(regenProbability, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				if (regenProbability != null) obj.easyRegenProbability = regenProbability;
				break;
			case 7: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				// The normal probability uses field 7 and the same regenProbability local as case
				// 6, which again relies on the shared switch scope.
				regenProbability = obj.normalRegenProbability;
				subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				regenProbability = Read(regenProbability, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				if (regenProbability != null) obj.normalRegenProbability = regenProbability;
				break;
			case 8: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				Data.StarTakeCondition starTakeCondition = obj.starTakeCondition;
				subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				starTakeCondition = Read(starTakeCondition, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				if (starTakeCondition != null) obj.starTakeCondition = starTakeCondition;
				break;
			case 9: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				Data.CreateCondition createCondition = obj.createCondition;
				subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				createCondition = Read(createCondition, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				if (createCondition != null) obj.createCondition = createCondition;
				break;
			case 10: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				boolVal = reader.ReadBoolean();
				obj.isSpecialStage = boolVal;
				break;
			case 11: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				// mapData is declared here and reused in cases 12, 13, 17 and 18. Each case first
				// loads its own target map so that the nested Read fills that map and no other.
				Data.MapData mapData = obj.blocker;
				subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				mapData = Read(mapData, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				if (mapData != null) obj.blocker = mapData;
				break;
			case 12: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				mapData = obj.layer;
				subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				mapData = Read(mapData, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				if (mapData != null) obj.layer = mapData;
				break;
			case 13: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				mapData = obj.blockerLife;
				subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				mapData = Read(mapData, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				if (mapData != null) obj.blockerLife = mapData;
				break;
			case 14: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				// Same gather-then-append scheme as the goal array, but for field 14. Each
				// SpawnData is read into a fresh object.
				Data.SpawnData[] spawnArr = obj.spawnDataArray;
				Data.SpawnData spawnData;
				System.Collections.Generic.List<Data.SpawnData> spawnList = new System.Collections.Generic.List<Data.SpawnData>();
				// spawnField is 14 here, so a following header with any other number ends the run.
				int spawnField = reader.FieldNumber;
				do {
					subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
					spawnData = Read((Data.SpawnData)null, reader);
					global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
					spawnList.Add(spawnData);
				} while (reader.TryReadFieldHeader(spawnField));
				Data.SpawnData[] oldSpawns = spawnArr;
				int spawnOffset = oldSpawns == null ? 0 : oldSpawns.Length;
				// Example: with one existing SpawnData and two read in this run, spawnOffset is 1
				// and newSpawns has three slots. The old entry sits at index 0 and the new ones at
				// 1 and 2.
				Data.SpawnData[] newSpawns = new Data.SpawnData[spawnOffset + spawnList.Count];
				if (spawnOffset != 0) System.Array.Copy(oldSpawns, 0, newSpawns, 0, spawnOffset);
				spawnList.CopyTo(newSpawns, spawnOffset);
				spawnArr = newSpawns;
				if (spawnArr != null) obj.spawnDataArray = spawnArr;
				break;
			case 15: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				boolVal = reader.ReadBoolean();
				obj.isSimpleShiningCube = boolVal;
				break;
			case 16: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				// colors holds the current list, so values from a later field 16 run are appended
				// to it.
				int[] colors = obj.simpleShiningCubeColorList;
				System.Collections.Generic.List<int> colorList = new System.Collections.Generic.List<int>();
				// Accepts both encodings of a repeated int: one Variant value per field header, or
				// a single length-delimited packed block. Write always emits the unpacked form,
				// but packed input must still be readable.
				if (reader.WireType != global::ProtoBuf.WireType.String) {
					int colorField = reader.FieldNumber;
					// Each pass reads one value and then tries to consume another field 16 header.
					// The first header with a different number stops the run.
					do { colorList.Add(reader.ReadInt32()); } while (reader.TryReadFieldHeader(colorField));
				} else {
					// A packed block is a single length-delimited payload of back-to-back varints
					// with no per-value headers, so the sub-item bounds mark where it ends.
					subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
					// Reads varints until the packed block's length is used up; an empty block
					// adds nothing.
					while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, reader)) {
						colorList.Add(reader.ReadInt32());
					}
					global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				}
				{
					// Example: an existing list [1, 2] and a packed block holding 3 and 4 give
					// colorOffset 2 and newColors [1, 2, 3, 4].
					int[] oldColors = colors;
					int colorOffset = oldColors == null ? 0 : oldColors.Length;
					int[] newColors = new int[colorOffset + colorList.Count];
					if (colorOffset != 0) System.Array.Copy(oldColors, 0, newColors, 0, colorOffset);
					colorList.CopyTo(newColors, colorOffset);
					colors = newColors;
				}
				// newColors is freshly allocated, so this always assigns. An empty packed block on
				// a null list therefore leaves an empty array rather than null.
				if (colors != null) obj.simpleShiningCubeColorList = colors;
				break;
			case 17: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				mapData = obj.inTelePorterMap;
				subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				mapData = Read(mapData, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				if (mapData != null) obj.inTelePorterMap = mapData;
				break;
			case 18: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				mapData = obj.outTelePorterMap;
				subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				mapData = Read(mapData, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				if (mapData != null) obj.outTelePorterMap = mapData;
				break;
			case 19: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				Data.JennyGift jennyGift = obj.jennyGift;
				subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				jennyGift = Read(jennyGift, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				if (jennyGift != null) obj.jennyGift = jennyGift;
				break;
			case 20: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				// val comes from the declaration in case 1. backgroundImageNum takes the value of
				// the last field 20 seen.
				val = reader.ReadInt32();
				obj.backgroundImageNum = val;
				break;
			case 100: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				string strVal = reader.ReadString();
				if (strVal != null) obj.key = strVal;
				break;
			
			default:
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
				reader.SkipField();
				break;
			}
		}
		if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LevelData(), reader);
		return obj;
	}
	
	/// <summary>
	/// LimitCondition holds touchLimit as field 1 plus key. A limit of 0 is not written.
	/// </summary>
	private static void Write(Data.LimitCondition obj, global::ProtoBuf.ProtoWriter writer) {
		if (obj.GetType() != typeof(Data.LimitCondition)) ThrowUnexpectedSubtype(typeof(Data.LimitCondition), obj.GetType());
		int val;
		string strVal;
		val = obj.touchLimit;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		strVal = obj.key;
		if (strVal != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, writer);
			global::ProtoBuf.ProtoWriter.WriteString(strVal, writer);
		}
	}
	
	/// <summary>
	/// Reads touchLimit and key. If field 1 is repeated, the last value is kept.
	/// </summary>
	private static Data.LimitCondition Read(Data.LimitCondition obj, global::ProtoBuf.ProtoReader reader) {
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
			switch (fieldNumber) {
			case 1: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LimitCondition(), reader);
				int val = reader.ReadInt32();
				obj.touchLimit = val;
				break;
			case 100: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LimitCondition(), reader);
				string strVal = reader.ReadString();
				if (strVal != null) obj.key = strVal;
				break;
			
			default:
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LimitCondition(), reader);
				reader.SkipField();
				break;
			}
		}
		if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.LimitCondition(), reader);
		return obj;
	}
	
	/// <summary>
	/// MapData has no key field, unlike most of the other types.
	/// </summary>
	private static void Write(Data.MapData obj, global::ProtoBuf.ProtoWriter writer) {
		if (obj.GetType() != typeof(Data.MapData)) ThrowUnexpectedSubtype(typeof(Data.MapData), obj.GetType());
		int val;
		byte[] bytesVal;
		val = obj.blockerCount;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		// A null byte array is skipped. A non-null one, even an empty one, is written with a
		// header and a length prefix. WriteBytes supplies that length itself, so no StartSubItem
		// is needed.
		bytesVal = obj.mapData;
		if (bytesVal != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
			global::ProtoBuf.ProtoWriter.WriteBytes(bytesVal, writer);
		}
	}
	
	/// <summary>
	/// Reads blockerCount and the raw mapData bytes. The byte payload is stored as-is and not
	/// interpreted here.
	/// </summary>
	private static Data.MapData Read(Data.MapData obj, global::ProtoBuf.ProtoReader reader) {
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
			switch (fieldNumber) {
			case 1: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.MapData(), reader);
				int val = reader.ReadInt32();
				obj.blockerCount = val;
				break;
			case 2: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.MapData(), reader);
				// AppendBytes adds to the bytes already on the object, so a repeated field 2
				// concatenates rather than replaces.
				byte[] bytesVal = global::ProtoBuf.ProtoReader.AppendBytes(obj.mapData, reader);
				if (bytesVal != null) obj.mapData = bytesVal;
				break;
			
			default:
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.MapData(), reader);
				reader.SkipField();
				break;
			}
		}
		if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.MapData(), reader);
		return obj;
	}
	
	/// <summary>
	/// The six colour ints use fields 1 to 6 in the order blue, red, purple, yellow, green, orange.
	/// Read must use the same order, or those colours would be swapped without any error.
	/// </summary>
	private static void Write(Data.RegenProbability obj, global::ProtoBuf.ProtoWriter writer) {
		if (obj.GetType() != typeof(Data.RegenProbability)) ThrowUnexpectedSubtype(typeof(Data.RegenProbability), obj.GetType());
		int val;
		string strVal;
		val = obj.blue;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.red;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.purple;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.yellow;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.green;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.orange;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		strVal = obj.key;
		if (strVal != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, writer);
			global::ProtoBuf.ProtoWriter.WriteString(strVal, writer);
		}
	}
	
	/// <summary>
	/// Reads by number only. A colour missing from the message keeps its constructor value, or its
	/// current value when filling an existing object.
	/// </summary>
	private static Data.RegenProbability Read(Data.RegenProbability obj, global::ProtoBuf.ProtoReader reader) {
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
			switch (fieldNumber) {
			case 1: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.RegenProbability(), reader);
				int val = reader.ReadInt32();
				obj.blue = val;
				break;
			case 2: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.RegenProbability(), reader);
				val = reader.ReadInt32();
				obj.red = val;
				break;
			case 3: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.RegenProbability(), reader);
				val = reader.ReadInt32();
				obj.purple = val;
				break;
			case 4: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.RegenProbability(), reader);
				val = reader.ReadInt32();
				obj.yellow = val;
				break;
			case 5: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.RegenProbability(), reader);
				val = reader.ReadInt32();
				obj.green = val;
				break;
			case 6: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.RegenProbability(), reader);
				val = reader.ReadInt32();
				obj.orange = val;
				break;
			case 100: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.RegenProbability(), reader);
				string strVal = reader.ReadString();
				if (strVal != null) obj.key = strVal;
				break;
			
			default:
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.RegenProbability(), reader);
				reader.SkipField();
				break;
			}
		}
		if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.RegenProbability(), reader);
		return obj;
	}
	
	/// <summary>
	/// Root writes gameData first and then the level list; on read the order does not matter
	/// because each field number is dispatched on its own.
	/// </summary>
	private static void Write(Data.Root obj, global::ProtoBuf.ProtoWriter writer) {
		if (obj.GetType() != typeof(Data.Root)) ThrowUnexpectedSubtype(typeof(Data.Root), obj.GetType());
		Data.GameData gameData;
		global::ProtoBuf.SubItemToken token;
		Data.LevelData[] arr;
		int i;
		// gameData goes in field 1 as a nested message, and the levelData entries follow as field
		// 2.
		gameData = obj.gameData;
		if (gameData != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, writer);
			token = global::ProtoBuf.ProtoWriter.StartSubItem(gameData, writer);
			Write(gameData, writer);
			global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
		}
		arr = obj.levelData;
		if (arr != null) {
			// Null entries are skipped, so a null level is dropped and the indexes after it shift
			// down on read.
			for (i = 0; i < arr.Length; i++) {
				Data.LevelData levelData;
				levelData = arr[i];
				if (levelData != null) {
					global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, writer);
					token = global::ProtoBuf.ProtoWriter.StartSubItem(levelData, writer);
					Write(levelData, writer);
					global::ProtoBuf.ProtoWriter.EndSubItem(token, writer);
				}
			}
		}
	}
	
	/// <summary>
	/// Root is the top of the tree. gameData is read into any existing instance, and each field 2
	/// run adds levels to the array.
	/// </summary>
	private static Data.Root Read(Data.Root obj, global::ProtoBuf.ProtoReader reader) {
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
			switch (fieldNumber) {
			case 1: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Root(), reader);
				// Passing the existing gameData lets a second field 1 fill the same object instead
				// of replacing it.
				Data.GameData sub = obj.gameData;
				global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
				sub = Read(sub, reader);
				global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				if (sub != null) obj.gameData = sub;
				break;
			case 2: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Root(), reader);
				// Levels are appended to any existing levelData array, in the same way as goals.
				Data.LevelData[] levels = obj.levelData;
				Data.LevelData level;
				System.Collections.Generic.List<Data.LevelData> list = new System.Collections.Generic.List<Data.LevelData>();
				// levelField is 2, and the do-while loop reads consecutive level messages until a
				// different field appears.
				int levelField = reader.FieldNumber;
				do {
					subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
					// Each level is built fresh, so its nested goals and maps start from
					// constructor values.
					level = Read((Data.LevelData)null, reader);
					global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
					list.Add(level);
				} while (reader.TryReadFieldHeader(levelField));
				Data.LevelData[] oldLevels = levels;
				// Example: a Root that already has three levels and reads two more gets offset 3
				// and a five-slot array, with the new levels at indexes 3 and 4.
				int offset = oldLevels == null ? 0 : oldLevels.Length;
				Data.LevelData[] newLevels = new Data.LevelData[offset + list.Count];
				if (offset != 0) System.Array.Copy(oldLevels, 0, newLevels, 0, offset);
				list.CopyTo(newLevels, offset);
				levels = newLevels;
				// levels was just allocated, so this always assigns the combined array.
				if (levels != null) obj.levelData = levels;
				break;
			
			default:
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Root(), reader);
				reader.SkipField();
				break;
			}
		}
		if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.Root(), reader);
		return obj;
	}
	
	/// <summary>
	/// SaveData writes no fields, so it always serialises to an empty message.
	/// </summary>
	private static void Write(Data.SaveData obj, global::ProtoBuf.ProtoWriter writer) {
		// The exact-type check still runs, so a subclass of SaveData throws even though no fields
		// would be written.
		if (obj.GetType() != typeof(Data.SaveData)) ThrowUnexpectedSubtype(typeof(Data.SaveData), obj.GetType());
	}
	
	/// <summary>
	/// Every field is skipped, so any content is discarded and an object with constructor defaults
	/// is returned.
	/// </summary>
	private static Data.SaveData Read(Data.SaveData obj, global::ProtoBuf.ProtoReader reader) {
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
			// The object is created on the first header, then every field, whatever its number, is
			// passed to SkipField.
			if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SaveData(), reader);
			reader.SkipField();
		}
		if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SaveData(), reader);
		return obj;
	}
	
	/// <summary>
	/// SpawnData has no key field; field numbers stop at 12.
	/// </summary>
	private static void Write(Data.SpawnData obj, global::ProtoBuf.ProtoWriter writer) {
		if (obj.GetType() != typeof(Data.SpawnData)) ThrowUnexpectedSubtype(typeof(Data.SpawnData), obj.GetType());
		int val;
		bool[] arr;
		int i;
		bool columnVal;
		bool boolVal;
		// Fields 1 to 7 are plain ints that are skipped at zero. For example, a SpawnData with
		// only spawnCount set to 4 writes just field 5.
		val = obj.blockNum;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.minAliveOnBoard;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.maxAliveOnBoard;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.spawnInterval;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.spawnCount;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.minLife;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.maxLife;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		arr = obj.isSpawnColumn;
		if (arr != null) {
			// Every element is written, including false, because a repeated value carries its
			// position; skipping defaults here would shorten and shift the column array.
			for (i = 0; i < arr.Length; i++) {
				columnVal = arr[i];
				// Each element gets its own field 8 header, so five columns produce five headers
				// in a row.
				global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Variant, writer);
				global::ProtoBuf.ProtoWriter.WriteBoolean(columnVal, writer);
			}
		}
		// allowMultiColor uses field 9 in this message, separate from Goal's field 6 of the same
		// name, because field numbers belong to each message.
		boolVal = obj.allowMultiColor;
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
		boolVal = obj.limitIsGoal;
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
		// spawnLimit is an int at field 11, placed between the bool fields 10 and 12.
		val = obj.spawnLimit;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		boolVal = obj.isUseAllRow;
		if (boolVal != default(bool)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteBoolean(boolVal, writer);
		}
	}
	
	/// <summary>
	/// Reads by number: fields 1 to 7 and 11 are ints, 9, 10 and 12 are bools, and 8 is the column
	/// array.
	/// </summary>
	private static Data.SpawnData Read(Data.SpawnData obj, global::ProtoBuf.ProtoReader reader) {
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
			switch (fieldNumber) {
			case 1: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
				// val is declared in case 1 and reused for the other int cases, 2 to 7 and 11.
				int val = reader.ReadInt32();
				obj.blockNum = val;
				break;
			case 2: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
				val = reader.ReadInt32();
				obj.minAliveOnBoard = val;
				break;
			case 3: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
				val = reader.ReadInt32();
				obj.maxAliveOnBoard = val;
				break;
			case 4: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
				val = reader.ReadInt32();
				obj.spawnInterval = val;
				break;
			case 5: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
				val = reader.ReadInt32();
				obj.spawnCount = val;
				break;
			case 6: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
				val = reader.ReadInt32();
				obj.minLife = val;
				break;
			case 7: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
				val = reader.ReadInt32();
				obj.maxLife = val;
				break;
			case 8: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
				// columns holds the existing array, so the new values are appended after it.
				bool[] columns = obj.isSpawnColumn;
				System.Collections.Generic.List<bool> list = new System.Collections.Generic.List<bool>();
				// Accepts both unpacked and packed encodings of the bool array, the same as
				// simpleShiningCubeColorList.
				if (reader.WireType != global::ProtoBuf.WireType.String) {
					int columnField = reader.FieldNumber;
					// Unpacked form: one bool per field 8 header, collected until a different
					// field appears.
					do { list.Add(reader.ReadBoolean()); } while (reader.TryReadFieldHeader(columnField));
				} else {
					global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(reader);
					// Packed form: bools are read as varints until the block's length is used up.
					while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, reader)) {
						list.Add(reader.ReadBoolean());
					}
					global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, reader);
				}
				{
					bool[] oldColumns = columns;
					int offset = oldColumns == null ? 0 : oldColumns.Length;
					// Example: existing [true, false] plus a packed block holding one true gives
					// offset 2 and newColumns [true, false, true].
					bool[] newColumns = new bool[offset + list.Count];
					if (offset != 0) System.Array.Copy(oldColumns, 0, newColumns, 0, offset);
					list.CopyTo(newColumns, offset);
					columns = newColumns;
				}
				// newColumns is freshly allocated, so this always assigns.
				if (columns != null) obj.isSpawnColumn = columns;
				break;
			case 9: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
				// boolVal is declared in case 9 and reused by cases 10 and 12.
				bool boolVal = reader.ReadBoolean();
				obj.allowMultiColor = boolVal;
				break;
			case 10: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
				boolVal = reader.ReadBoolean();
				obj.limitIsGoal = boolVal;
				break;
			case 11: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
				val = reader.ReadInt32();
				obj.spawnLimit = val;
				break;
			case 12: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
				boolVal = reader.ReadBoolean();
				obj.isUseAllRow = boolVal;
				break;
			
			default:
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
				reader.SkipField();
				break;
			}
		}
		if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.SpawnData(), reader);
		return obj;
	}
	
	/// <summary>
	/// Each of the three thresholds is a separate optional int, so a zero threshold is not written
	/// and reads back as the constructor default.
	/// </summary>
	private static void Write(Data.StarTakeCondition obj, global::ProtoBuf.ProtoWriter writer) {
		if (obj.GetType() != typeof(Data.StarTakeCondition)) ThrowUnexpectedSubtype(typeof(Data.StarTakeCondition), obj.GetType());
		int val;
		string strVal;
		// Fields 1, 2 and 3 hold oneStar, twoStar and threeStar. Each is written on its own, and
		// nothing here relates one threshold to another.
		val = obj.oneStar;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.twoStar;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		val = obj.threeStar;
		if (val != default(int)) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, writer);
			global::ProtoBuf.ProtoWriter.WriteInt32(val, writer);
		}
		strVal = obj.key;
		if (strVal != null) {
			global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, writer);
			global::ProtoBuf.ProtoWriter.WriteString(strVal, writer);
		}
	}
	
	/// <summary>
	/// The thresholds are read independently. A message holding only field 3 sets threeStar and
	/// leaves the other two at their current or constructor values.
	/// </summary>
	private static Data.StarTakeCondition Read(Data.StarTakeCondition obj, global::ProtoBuf.ProtoReader reader) {
		int fieldNumber;
		while ((fieldNumber = reader.ReadFieldHeader()) > 0) {
			switch (fieldNumber) {
			case 1: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.StarTakeCondition(), reader);
				int val = reader.ReadInt32();
				obj.oneStar = val;
				break;
			case 2: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.StarTakeCondition(), reader);
				val = reader.ReadInt32();
				obj.twoStar = val;
				break;
			case 3: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.StarTakeCondition(), reader);
				val = reader.ReadInt32();
				obj.threeStar = val;
				break;
			case 100: 
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.StarTakeCondition(), reader);
				string strVal = reader.ReadString();
				if (strVal != null) obj.key = strVal;
				break;
			
			default:
				if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.StarTakeCondition(), reader);
				reader.SkipField();
				break;
			}
		}
		if (obj == null) global::ProtoBuf.ProtoReader.NoteObject(obj = new Data.StarTakeCondition(), reader);
		return obj;
	}

	/// <summary>
	/// Returns -1 for any type not listed, which TypeModel treats as a type this model cannot
	/// handle.
	/// </summary>
	protected override int GetKeyImpl(Type type) {
		// Array.IndexOf compares each entry with Equals, so only the exact Type matches. For
		// example, typeof(Data.LevelData) gives 5, while a subclass of it gives -1.
		return Array.IndexOf(knownTypes, type);
	}
	
	/// <summary>
	/// Keys come from GetKeyImpl, so case N must cast to knownTypes[N]; a key with no case writes
	/// nothing at all.
	/// </summary>
	protected override void Serialize(int key, object value, global::ProtoBuf.ProtoWriter writer) {
		// The cast throws InvalidCastException when value's type does not match the knownTypes
		// entry for the key.
		switch(key) {
		case 0:
			// value must not be null here, because Write calls GetType on it before doing anything
			// else.
			Write((Data.CreateCondition)value, writer);
			break;
		case 1:
			Write((Data.GameData)value, writer);
			break;
		case 2:
			Write((Data.Goal)value, writer);
			break;
		case 3:
			Write((Data.Item)value, writer);
			break;
		case 4:
			Write((Data.JennyGift)value, writer);
			break;
		case 5:
			Write((Data.LevelData)value, writer);
			break;
		case 6:
			Write((Data.LimitCondition)value, writer);
			break;
		case 7:
			Write((Data.MapData)value, writer);
			break;
		case 8:
			Write((Data.RegenProbability)value, writer);
			break;
		case 9:
			Write((Data.Root)value, writer);
			break;
		case 10:
			Write((Data.SaveData)value, writer);
			break;
		case 11:
			Write((Data.SpawnData)value, writer);
			break;
		case 12:
			Write((Data.StarTakeCondition)value, writer);
			break;
		}
	}
	
	/// <summary>
	/// Same key mapping as Serialize; a key with no case returns null instead of throwing.
	/// </summary>
	protected override object Deserialize(int key, object value, global::ProtoBuf.ProtoReader reader) {
		// value is either an object to fill or null. A null reference casts without error to these
		// class types, so Read receives null and builds a new instance.
		switch(key) {
		case 0:
			// The result is the same object passed in when value was not null, otherwise a new
			// one.
			return Read((Data.CreateCondition)value, reader);
		case 1:
			return Read((Data.GameData)value, reader);
		case 2:
			return Read((Data.Goal)value, reader);
		case 3:
			return Read((Data.Item)value, reader);
		case 4:
			return Read((Data.JennyGift)value, reader);
		case 5:
			return Read((Data.LevelData)value, reader);
		case 6:
			return Read((Data.LimitCondition)value, reader);
		case 7:
			return Read((Data.MapData)value, reader);
		case 8:
			return Read((Data.RegenProbability)value, reader);
		case 9:
			return Read((Data.Root)value, reader);
		case 10:
			return Read((Data.SaveData)value, reader);
		case 11:
			return Read((Data.SpawnData)value, reader);
		case 12:
			return Read((Data.StarTakeCondition)value, reader);
		}
		// Any key outside 0 to 12 ends here.
		return null;
	}
}
