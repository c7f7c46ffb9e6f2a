/*
 * Saves a board-game session and a battle snapshot to one binary file and loads them back.
 * SaveManager holds three components: a 16-byte header, the board (sugoroku) data and the battle
 * data. WriteBuffer and ReadBuffer stream them in that fixed order through BinaryWriter and
 * BinaryReader. While reading and writing, the components call
 * SaveManager.Instance.header.CompareVersion to include or skip fields that only newer layouts
 * contain. Each Read must consume exactly the bytes its matching Write produced, in the same order
 * and widths, or every later field is misaligned. Many values in Data and BonusInfo are kept in
 * memory only in ConvertMemory-encoded form behind properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Sugoroku.Api.Db.Master;

/// <summary>
/// Owns the three save components as fields and supplies the buffer callbacks and file helpers. The
/// nested readers reach the header through SaveManager.Instance, so this object's header has to be
/// the one that Instance exposes.
/// </summary>
public class SaveManager : SaveManagerBase<SaveManager>
{
	//プレイヤー（ユニット＆アイドル）
	public const int PLAYER_UNIT_AMAX = (8);//プレイヤー格納可能数
	/// <summary>
	/// Beyond the existing note, this capacity is not used by the serializers below; they loop over
	/// the *_MAX counts.
	/// </summary>
	public const int ENEMY_UNIT_AMAX = (4);//エネミー格納可能数
	/// <summary>
	/// Evaluates to 6. It sets the number of player slots allocated, serialized and looped over in
	/// both BtlData and SugorokuData, so changing it changes the file layout and makes files
	/// written with the old value unreadable.
	/// </summary>
	public const int PLAYER_UNIT_MAX = (0 + 1 + 1 + 1 + 1 + 1 + 1);
	/// <summary>
	/// Evaluates to 4. BtlData writes a presence flag for every one of the 4 slots, whether or not
	/// the slot is filled.
	/// </summary>
	public const int ENEMY_UNIT_MAX = (0 + 1 + 1 + 1 + 1);//エネミー最大数

	/// <summary>
	/// Length of Data.LeaderSkill; setLeaderSkill ignores any index outside 0..1.
	/// </summary>
	public const int LEADER_UNIT_MAX = 2;

	/// <summary>
	/// Number of SkillInfo slots in Data.Skill. Each slot is written as a presence flag followed by
	/// its body when present, so this count is part of the file layout.
	/// </summary>
	public const int PLAYER_SKILL_MAX = 28;
	public const int PLAYER_SKILL_AMAX = PLAYER_SKILL_MAX;

	/// <summary>
	/// Full path of the save file under Unity's persistent data folder; DeleteData and IsExistData
	/// both use it.
	/// </summary>
	public static string saveFileName { get { return Application.persistentDataPath + "/Su569.bin"; } }

	/// <summary>
	/// Battle snapshot. One DataTbl holds party HP totals, a skill-use record, bonus box and card
	/// counters, and the per-unit player and enemy parameters, and Write/Read below serialize all
	/// of these.
	/// </summary>
	public class BtlData : SaveCompornent
	{
		public class PlayerUnitParameter
		{
			/// <summary>
			/// CardId -1 and exist false mark an unused slot. cond is allocated here because
			/// ReadPlayerUnit and WritePlayerUnit call cond.Read and cond.Write without a null
			/// check whenever the header is 1.0.3 or later.
			/// </summary>
			public PlayerUnitParameter()
			{
				CardId = -1;
				exist = false;
				cond = new UnitConditionManager();
			}
			public int Attack;
			public short CardId;
			public float HpRevise;
			public float AtkRevise;
			public byte Kind;
			public bool exist;
			/// <summary>
			/// None of the pad fields in these classes are written or read by the serializers.
			/// </summary>
			public byte pad0;
			public byte pad1;
			public ushort skillLevel;
			public UnitConditionManager cond;
		};

		public class DropParameter
		{
			public DropParameter()
			{
			}

			public static readonly int DROP_AMAX = 8;

			public int ObjectNo;
			public int Rate;
			public int Num;
		};

		public class EnemyUnitParameter
		{
			/// <summary>
			/// Same empty-slot defaults as the player record. DropPrize, skill and EventPoint are
			/// not part of the serialized record, so after Read creates a slot they keep these
			/// constructor defaults.
			/// </summary>
			public EnemyUnitParameter()
			{
				CardId = -1;
				exist = false;
				cond = new UnitConditionManager();
				DropPrize = new List<DropParameter>();
				skill = new SkillTableEntity();
			}

			public int HitPoint;
			public int MaxHitPoint;
			public int Attack;

			public short CardId;
			public float HpRevise;
			public float AtkRevise;

			public byte Kind;
			public bool exist;
			public bool Boss;
			public byte pad1;

			public int Defence;
			public int DropId;
			public int PatternId;
			public int DropPercent;
			public List<DropParameter> DropPrize;
			public SkillTableEntity skill;
			/// <summary>
			/// A null or empty Name is written as an empty string, so after a save and load a null
			/// name comes back as "".
			/// </summary>
			public string Name;
			public short EXP;
			public short Medal;
			public short EventPoint;
			public UnitConditionManager cond;
		};

		public class BonusBox
		{
			public BonusBox()
			{
				// Counters start at zero. Only the five Box bytes are serialized, one byte each.
				BoxRed = 0;
				BoxSilver = 0;
				BoxGold = 0;
				BoxPlatinum = 0;
				BoxRainbow = 0;
			}

			public byte BoxRed;
			public byte BoxSilver;
			public byte BoxGold;
			public byte BoxPlatinum;
			public byte BoxRainbow;
			public byte pad0;
			public byte pad1;
			public byte pad2;
		};

		public class BonusCard
		{
			public BonusCard()
			{
				// Counters start at zero. Only the five Card bytes are serialized, one byte each.
				CardRed = 0;
				CardSilver = 0;
				CardGold = 0;
				CardPlatinum = 0;
				CardRainbow = 0;
			}

			public byte CardRed;
			public byte CardSilver;
			public byte CardGold;
			public byte CardPlatinum;
			public byte CardRainbow;
			public byte pad0;
			public byte pad1;
			public byte pad2;
		};

		public class SpecialEffectSkillInfo
		{
			public SpecialEffectSkillInfo()
			{
			}

			/// <summary>
			/// Puts the object back into its just-constructed state: no withstand, and AttackMissNo
			/// -1.
			/// </summary>
			public void Clear()
			{
				WithStandFlg = false;
				AttackMissNo = -1;
			}

			public bool WithStandFlg;
			public byte pad0;
			public byte pad1;
			/// <summary>
			/// Serialized as a single signed byte right after WithStandFlg.
			/// </summary>
			public sbyte AttackMissNo = -1;
		};

		/// <summary>
		/// Plain container. The BtlData constructor allocates every reference member, so an
		/// instance made anywhere else has null members until they are filled in.
		/// </summary>
		public class DataTbl
		{
			public DataTbl() { }

			public int TotalHp;
			public int TotalMaxHp;

			public uint SklUseRecord;		// スキルの使用状態

			/// <summary>
			/// Serialized only when the header version is 1.0.2 or later.
			/// </summary>
			public sbyte EnemyIndex;

			public UnitConditionManager cond;
			public BonusBox box;
			public BonusCard card;
			/// <summary>
			/// Has PLAYER_UNIT_MAX entries. Every entry must be non-null, because ReadPlayerUnit
			/// writes into the existing objects and WritePlayerUnit reads from them without a flag.
			/// </summary>
			public PlayerUnitParameter[] PlayerParam;
			/// <summary>
			/// Has ENEMY_UNIT_MAX entries, and entries may be null. A null entry is written as an
			/// absent slot.
			/// </summary>
			public EnemyUnitParameter[] EnemyParam;

			public SpecialEffectSkillInfo SpEffSkillInfo;

			/// <summary>
			/// NowHp, EnemyNowHp and IsBoss are not written by Write, so a load does not restore
			/// them.
			/// </summary>
			public int NowHp;
			public int EnemyNowHp;

			public bool IsBoss;
		};

		public DataTbl data;

		/// <summary>
		/// Builds a default battle: six fully populated players and one enemy.
		/// </summary>
		public BtlData()
		{
			data = new DataTbl();
			data.cond = new UnitConditionManager();
			data.box = new BonusBox();
			data.card = new BonusCard();
			data.PlayerParam = new PlayerUnitParameter[PLAYER_UNIT_MAX];
			// Array.Clear sets every new entry to null before the loops below fill them.
			Array.Clear(data.PlayerParam, 0, data.PlayerParam.Length);
			data.EnemyParam = new EnemyUnitParameter[ENEMY_UNIT_MAX];
			Array.Clear(data.EnemyParam, 0, data.EnemyParam.Length);
			data.SpEffSkillInfo = new SpecialEffectSkillInfo();
			data.TotalHp = 0;
			data.TotalMaxHp = 0;
			data.SklUseRecord = 0;
			data.EnemyIndex = 0;
			for (int i = 0; i < PLAYER_UNIT_MAX; i++)
			{
				data.PlayerParam[i] = new PlayerUnitParameter();
				// Attack grows by 3 per slot, giving 3, 6, 9, 12, 15 and 18 for slots 0 to 5.
				data.PlayerParam[i].Attack = 3 + (3 * i);
				data.PlayerParam[i].CardId = 0;
				data.PlayerParam[i].HpRevise = 1;
				data.PlayerParam[i].AtkRevise = 1;
				data.PlayerParam[i].exist = true;
				data.PlayerParam[i].Kind = (byte)HelpCharaAtkType.ALL;
				data.PlayerParam[i].skillLevel = 1;
				// Each player adds 10, so TotalHp and TotalMaxHp both end at 60.
				data.TotalHp += 10;
				data.TotalMaxHp += 10;
			}
			data.NowHp = 0;
			// ENEMY_UNIT_MAX - 3 is 1, so only slot 0 gets a default enemy, and slots 1 to 3 stay
			// null and are saved as absent. Slot 0 keeps CardId -1 from its constructor, so
			// GetBossCount returns 0 for this default data.
			for (int i = 0; i < ENEMY_UNIT_MAX - 3; i++)
			{
				data.EnemyParam[i] = new EnemyUnitParameter();
				data.EnemyParam[i].HitPoint = 200;
				data.EnemyParam[i].MaxHitPoint = 200;
				data.EnemyParam[i].Attack = 500;
				data.EnemyParam[i].HpRevise = 1;
				data.EnemyParam[i].AtkRevise = 1;
				data.EnemyParam[i].exist =	true;
				data.EnemyParam[i].Kind =	(byte)HelpCharaAtkType.ALL;
				data.EnemyParam[i].Boss = true;
				data.EnemyParam[i].EXP = 300;
				data.EnemyParam[i].Medal = 100;
			}
		}
		/// <summary>
		/// Writes max fixed-layout records with no presence flag, so every slot up to max must be
		/// non-null. Per record: Attack int32, CardId int16, two floats, exist, Kind, the condition
		/// block when the version allows it, then skillLevel uint16.
		/// </summary>
		void WritePlayerUnit(ref BinaryWriter bw, ref PlayerUnitParameter[] unit, int max)
		{
			for (int index = 0; index < max; index++)
			{
				bw.Write(unit[index].Attack);
				bw.Write(unit[index].CardId);
				bw.Write(unit[index].HpRevise);
				bw.Write(unit[index].AtkRevise);
				bw.Write(unit[index].exist);
				bw.Write(unit[index].Kind);
				// CompareVersion returns the check version minus the stored one, so <= 0 means the
				// header is at 1.0.3 or later. During WriteBuffer the header has just been stamped
				// with the current version, so the condition block is always included on save.
				if (SaveManager.Instance.header.CompareVersion(1, 0, 3) <= 0) {
					unit[index].cond.Write(ref bw);
				}
				bw.Write(unit[index].skillLevel);
			}
		}

		/// <summary>
		/// Mirrors WritePlayerUnit field by field, overwriting the existing objects in place. The
		/// condition block is read only when the file's header, loaded first, says 1.0.3 or later,
		/// because older files do not contain it.
		/// </summary>
		void ReadPlayerUnit(ref BinaryReader br, ref PlayerUnitParameter[] unit, int max)
		{
			for (int index = 0; index < max; index++)
			{
				unit[index].Attack = br.ReadInt32();
				unit[index].CardId = br.ReadInt16();
				unit[index].HpRevise = br.ReadSingle();
				unit[index].AtkRevise = br.ReadSingle();
				unit[index].exist = br.ReadBoolean();
				unit[index].Kind = br.ReadByte();
				if (SaveManager.Instance.header.CompareVersion(1, 0, 3) <= 0)
				{
					unit[index].cond.Read(ref br);
				}
				unit[index].skillLevel = br.ReadUInt16();
			}
		}
		/// <summary>
		/// Each slot starts with a presence flag. A null slot writes false and nothing else;
		/// otherwise true is followed by the record. The record also carries its own exist field,
		/// which is separate from this flag.
		/// </summary>
		void WriteEnemyUnit(ref BinaryWriter bw, ref EnemyUnitParameter[] unit, int max)
		{
			for (int index = 0; index < max; index++)
			{
				if(unit[index] == null)
				{
					bw.Write(false);	//exist
				}
				else
				{
					bw.Write(true);	//exist
					bw.Write(unit[index].CardId);
					bw.Write(unit[index].HitPoint);
					bw.Write(unit[index].MaxHitPoint);
					bw.Write(unit[index].Attack);
					bw.Write(unit[index].HpRevise);
					bw.Write(unit[index].AtkRevise);
					bw.Write(unit[index].exist);
					bw.Write(unit[index].Kind);
					bw.Write(unit[index].Boss);
					// BinaryWriter.Write(string) throws on null, so a missing name is written as
					// an empty length-prefixed string instead.
					if (string.IsNullOrEmpty(unit[index].Name))
					{
						bw.Write(string.Empty);
					}
					else
					{
						bw.Write(unit[index].Name);
					}
					bw.Write(unit[index].Defence);
					bw.Write(unit[index].DropId);
					bw.Write(unit[index].PatternId);
					bw.Write(unit[index].DropPercent);
					bw.Write(unit[index].EXP);
					bw.Write(unit[index].Medal);
					if (SaveManager.Instance.header.CompareVersion(1, 0, 3) <= 0)
					{
						unit[index].cond.Write(ref bw);
					}
				}
			}
		}

		/// <summary>
		/// Reads one presence flag per slot. For an absent slot, whatever object is already in the
		/// array is left untouched. For a present slot, an object is created if needed and filled
		/// in the same order WriteEnemyUnit used.
		/// </summary>
		void ReadEnemyUnit(ref BinaryReader br, ref EnemyUnitParameter[] unit, int max)
		{
			for (int index = 0; index < max; index++)
			{
				if (br.ReadBoolean() == true)	//exist
				{
					if(unit[index] == null)
					{
						unit[index] = new EnemyUnitParameter();
					}
					unit[index].CardId = br.ReadInt16();
					unit[index].HitPoint = br.ReadInt32();
					unit[index].MaxHitPoint = br.ReadInt32();
					unit[index].Attack = br.ReadInt32();
					unit[index].HpRevise = br.ReadSingle();
					unit[index].AtkRevise = br.ReadSingle();
					unit[index].exist = br.ReadBoolean();
					unit[index].Kind = br.ReadByte();
					unit[index].Boss = br.ReadBoolean();
					unit[index].Name = br.ReadString();
					unit[index].Defence	= br.ReadInt32();
					unit[index].DropId = br.ReadInt32();
					unit[index].PatternId = br.ReadInt32();
					unit[index].DropPercent = br.ReadInt32();
					unit[index].EXP = br.ReadInt16();
					unit[index].Medal = br.ReadInt16();
					// Same 1.0.3 gate as the writer. cond exists because the EnemyUnitParameter
					// constructor allocates it.
					if (SaveManager.Instance.header.CompareVersion(1, 0, 3) <= 0)
					{
						unit[index].cond.Read(ref br);
					}
				}
			}
		}

		/// <summary>
		/// Five bytes in a fixed order, with the pads omitted; ReadBonusBox must stay in the same
		/// order.
		/// </summary>
		void WriteBonusBox(ref BinaryWriter bw, ref BonusBox box)
		{
			bw.Write(box.BoxRed);
			bw.Write(box.BoxSilver);
			bw.Write(box.BoxGold);
			bw.Write(box.BoxPlatinum);
			bw.Write(box.BoxRainbow);
		}
		void ReadBonusBox(ref BinaryReader br, ref BonusBox box)
		{
			box.BoxRed = br.ReadByte();
			box.BoxSilver = br.ReadByte();
			box.BoxGold = br.ReadByte();
			box.BoxPlatinum = br.ReadByte();
			box.BoxRainbow = br.ReadByte();
		}
		/// <summary>
		/// Five bytes in the same colour order as the box counters; ReadBonusCard mirrors it.
		/// </summary>
		void WriteBonusCard(ref BinaryWriter bw, ref BonusCard card)
		{
			bw.Write(card.CardRed);
			bw.Write(card.CardSilver);
			bw.Write(card.CardGold);
			bw.Write(card.CardPlatinum);
			bw.Write(card.CardRainbow);
		}
		void ReadBonusCard(ref BinaryReader br, ref BonusCard card)
		{
			card.CardRed = br.ReadByte();
			card.CardSilver = br.ReadByte();
			card.CardGold = br.ReadByte();
			card.CardPlatinum = br.ReadByte();
			card.CardRainbow = br.ReadByte();
		}

		/// <summary>
		/// Two bytes: the flag, then the signed miss number.
		/// </summary>
		void WriteSpEffSkillInfo(ref BinaryWriter bw, ref SpecialEffectSkillInfo sp)
		{
			bw.Write(sp.WithStandFlg);
			bw.Write(sp.AttackMissNo);
		}

		void ReadSpEffSkillInfo(ref BinaryReader br, ref SpecialEffectSkillInfo sp)
		{
			sp.WithStandFlg = br.ReadBoolean();
			sp.AttackMissNo = br.ReadSByte();
		}

		/// <summary>
		/// Layout: TotalHp, TotalMaxHp, SklUseRecord, EnemyIndex (1.0.2 and later only), 5 box
		/// bytes, 5 card bytes, 6 player records, 4 flagged enemy slots, then the special-effect
		/// info. Read walks the same sequence. Older files stay readable only if a newly added
		/// field sits behind a version check in both methods.
		/// </summary>
		public override void Write(ref BinaryWriter bw)
		{
			bw.Write(data.TotalHp);
			bw.Write(data.TotalMaxHp);
			bw.Write(data.SklUseRecord);
			if (SaveManager.Instance.header.CompareVersion(1, 0, 2) <= 0)
			{
				bw.Write(data.EnemyIndex);
			}

			WriteBonusBox(ref bw, ref data.box);
			WriteBonusCard(ref bw, ref data.card);
			WritePlayerUnit(ref bw, ref data.PlayerParam, PLAYER_UNIT_MAX);

			WriteEnemyUnit(ref bw, ref data.EnemyParam, ENEMY_UNIT_MAX);

			WriteSpEffSkillInfo(ref bw, ref data.SpEffSkillInfo);
		}

		/// <summary>
		/// Consumes fields in exactly the order Write produced them. The version checks use the
		/// header bytes that ReadBuffer loaded just before this call.
		/// </summary>
		public override void Read(ref BinaryReader br)
		{
			data.TotalHp = br.ReadInt32();
			data.TotalMaxHp = br.ReadInt32();

			data.SklUseRecord = br.ReadUInt32();
			if (SaveManager.Instance.header.CompareVersion(1, 0, 2) <= 0)
			{
				data.EnemyIndex = br.ReadSByte();
			}
			ReadBonusBox(ref br, ref data.box);
			ReadBonusCard(ref br, ref data.card);
			ReadPlayerUnit(ref br, ref data.PlayerParam, PLAYER_UNIT_MAX);

			ReadEnemyUnit(ref br, ref data.EnemyParam, ENEMY_UNIT_MAX);

			ReadSpEffSkillInfo(ref br, ref data.SpEffSkillInfo);

		}

		/// <summary>
		/// Counts the leading enemy slots whose CardId is 0 or more, and stops at the first null
		/// slot or negative CardId, so slots after a gap are never counted. Example: CardIds 12, 7,
		/// -1, 30 give 2.
		/// </summary>
		public int GetBossCount() {
			int result = 0;
			for (int i = 0; i < data.EnemyParam.Length; i++) {
				if (data.EnemyParam[i] == null) {
					break;
				}
				if (data.EnemyParam[i].CardId >= 0) {
					result++;
				}
				else {
					break;
				}
			}
			return result;
		}
	}

	/// <summary>
	/// The 16-byte block at the start of the file. Bytes 0 to 2 hold three signature characters,
	/// bytes 4 to 6 hold major, minor and revision, and the remaining bytes are zero.
	/// </summary>
	public class SaveHeader : SaveCompornent
	{
		private const int _BUFFER_SIZE = 16;
		public static readonly byte MAJOR_VER = 1;
		public static readonly byte MINOR_VER = 0;
		/// <summary>
		/// Readers compare the file's stamp against thresholds such as 1.0.1, 1.0.2 and 1.0.3, so a
		/// layout change needs a higher stamp here to be gated.
		/// </summary>
		public static readonly byte REV_VER = 5;//セーブデータ互換性変更時はこのやり変えてね

		/// <summary>
		/// Read replaces this array wholesale, so after a load it holds the file's bytes, including
		/// the file's version, until the next Write restamps bytes 4 to 6.
		/// </summary>
		public byte[] data = new byte[_BUFFER_SIZE];

		//-- ctor ------------------------------
		public SaveHeader()
		{
			// 下2byteと上で補完されてるリザーブ数。たまに使える。
			for (int i = 0; i < data.Length; i++)
			{
				data[i] = 0;
			}
			data[0] = (byte)'s';
			data[1] = (byte)'a';
			data[2] = (byte)'v';
			data[4] = MAJOR_VER;
			data[5] = MINOR_VER;
			data[6] = REV_VER;
		}

		//--読み込み書き込み--------------------
		public override void Write(ref BinaryWriter bw)
		{
			// Restamps the current version before writing, so the file always records the layout
			// it was written with, even if data still held an older version from a load.
			data[4] = MAJOR_VER;
			data[5] = MINOR_VER;
			data[6] = REV_VER;

			bw.Write(data);
		}
		public override void Read(ref BinaryReader br)
		{
			// The version bytes read here drive every CompareVersion call made later in the same
			// load, which is why ReadBuffer reads the header first.
			data = br.ReadBytes(_BUFFER_SIZE);
		}
		private int ConvertVersion(byte major, byte minor, byte revision)
		{
			// Packs the three bytes into one int as 0xMMmmrr. The major byte is shifted left by
			// _BUFFER_SIZE, whose value is 16, the minor by 8, and the revision stays in the low
			// byte. Example: 1.0.3 gives 0x010003, which is 65539.
			return (((int)major)<<_BUFFER_SIZE & 0xff0000) | ((int)minor<<8 & 0x00ff00) | ((int)revision & 0x0000ff);
		}

		/// <summary>
		/// Returns the requested version minus the stored one. With stored 1.0.5, CompareVersion(1,
		/// 0, 3) is 0x010003 - 0x010005 = -2. So "&lt;= 0" reads as "stored is at least the given
		/// version" and "&gt; 0" as "stored is older".
		/// </summary>
		public int CompareVersion(byte major, byte minor, byte revision)
		{
			int nowVer = ConvertVersion(data[4], data[5], data[6]);
			int checkVer = ConvertVersion(major, minor, revision);
			return checkVer - nowVer;
		}
	}

	/// <summary>
	/// Board session state, held in one Data object and serialized by Write/Read below, followed by
	/// battle data in the file.
	/// </summary>
	public class SugorokuData : SaveCompornent
	{
		/// ---------------------------------
		/// 定義変数
		/// ---------------------------------
		///
		private const int TRAP_MAX = 3;
		private const int TRAP_PADDING_MAX = 4;
		private const int ENEMY_IDS_LENGTH = 10;
		private const int BOSS_IDS_LENGTH = 3;

		private Data sgData;

		public SugorokuData()
		{
			Initialize();
		}

		/// <summary>
		/// Creates and initializes Data on first access, so it never returns null. The
		/// constructor's Initialize goes through this getter, so the first Data object has
		/// initialize run on it twice.
		/// </summary>
		public Data data
		{
			get
			{
				if (sgData == null)
				{
					sgData = new Data();
					sgData.initialize();
				}
				return sgData;
			}
		}

		public void Initialize()
		{
			data.initialize();
		}

		/// <summary>
		/// initialize sets both MapIds to -1, so this returns false until a load or copy gives
		/// either position a map id of 0 or more.
		/// </summary>
		public bool IsSugorokuStart()
		{
			if (data.CurrentMass.MapId < 0 && data.PrevMass.MapId < 0)
			{
				return false;
			}
			return true;
		}

		//-- struct -----------------------------

		public struct UnitParameter
		{
			public short Attack;
			public short CardId;
			public float HpRevise;
			public float AtkRevise;
			public byte Kind;
			public bool exist;
			public byte pad0;
			public byte pad1;
			public ushort skillLevel;

			/// <summary>
			/// Attack here is 16-bit, unlike the 32-bit Attack in BtlData's player record. The pads
			/// are skipped, and save writes the same seven fields in the same order.
			/// </summary>
			public void load(ref BinaryReader br)
			{
				Attack = br.ReadInt16();
				CardId = br.ReadInt16();
				HpRevise = br.ReadSingle();
				AtkRevise = br.ReadSingle();
				exist = br.ReadBoolean();
				Kind = br.ReadByte();
				skillLevel = br.ReadUInt16();
			}

			public void save(ref BinaryWriter bw)
			{
				bw.Write(Attack);
				bw.Write(CardId);
				bw.Write(HpRevise);
				bw.Write(AtkRevise);
				bw.Write(exist);
				bw.Write(Kind);
				bw.Write(skillLevel);
			}
		};

		/// <summary>
		/// Only CharaIdx, CardID, Category, Name and Effect are persisted; other members inherited
		/// from SkillTableEntity are not saved.
		/// </summary>
		public class SkillInfo : SkillTableEntity
		{
			public short CharaIdx;
			public short CardID;
			public string Effect;

			public SkillInfo()
			{
			}

			public void load(ref BinaryReader br)
			{
				CharaIdx = br.ReadInt16();
				CardID = br.ReadInt16();
				Category = br.ReadByte();
				Name = br.ReadString();
				Effect = br.ReadString();
			}

			public void save(ref BinaryWriter bw)
			{
				bw.Write(CharaIdx);
				bw.Write(CardID);
				bw.Write(Category);
				// Null strings become empty strings, because BinaryWriter.Write(string) throws on
				// null.
				if (Name == null)
				{
					bw.Write(string.Empty);
				}
				else
				{
					bw.Write(Name);
				}
				if (Effect == null)
				{
					bw.Write(string.Empty);
				}
				else
				{
					bw.Write(Effect);
				}
			}
		};

		public class PositionMassInfo
		{
			public PositionMassInfo()
			{

			}

			/// <summary>
			/// The private setters mean only initialize, copy, load and the set* helpers change
			/// these values.
			/// </summary>
			public short MapType { get; private set; }
			public short MapId { get; private set; }
			public short NowID { get; private set; }
			public short OldID { get; private set; }
			public short StartID { get; private set; }
			public short GoalID { get; private set; }
			public short BackDirect { get; private set; }
			public byte pad0;
			public byte pad1;
			public bool[] TrapInfo { get; private set; }

			//--初期化---------------------------
			public void initialize(short mType, short mId)
			{
				MapType = mType;
				MapId = mId;
				NowID = -1;
				OldID = -1;
				StartID = -1;
				GoalID = -1;
				BackDirect = -1;
				// TrapInfo always gets TRAP_PADDING_MAX (4) entries. load, save and copy all index
				// exactly that many.
				TrapInfo = new bool[TRAP_PADDING_MAX];
				for (int index = 0; index < TRAP_PADDING_MAX; index++)
				{
					TrapInfo[index] = false;
				}
				Log.i(" ====>> PositionMassInfo:initialize("+TrapInfo.Length+")");
			}

			public void setStartID(int sId)
			{
				StartID = (short)sId;
			}

			public void setGoalID(int gId)
			{
				GoalID = (short)gId;
			}

			public void setNowID(int nId)
			{
				NowID = (short)nId;
			}

			public void setBackDirect(short dir)
			{
				BackDirect = dir;
			}

			/// <summary>
			/// Returns at once for a null source. Otherwise it copies every position field and the
			/// four trap flags, allocating TrapInfo if it is missing. If the source has no trap
			/// array, the destination's flags are left as they were.
			/// </summary>
			public void copy(PositionMassInfo src)
			{
				if (src == null)
				{
					return;
				}
				MapType = src.MapType;
				MapId = src.MapId;
				NowID = src.NowID;
				OldID = src.OldID;
				StartID = src.StartID;
				GoalID = src.GoalID;
				BackDirect = src.BackDirect;
				if (this.TrapInfo == null) {
					this.TrapInfo = new bool[TRAP_PADDING_MAX];
				}
				if (src.TrapInfo != null) {
					for (int i = 0; i < TRAP_PADDING_MAX; i++) {
						this.TrapInfo[i] = src.TrapInfo[i];
					}
				}
			}

			//--読み込み書き込み--------------------
			public void load(ref BinaryReader br)
			{
				// Writes into the existing TrapInfo array, so initialize must have run first;
				// Data.initialize does that for both positions.
				MapType = br.ReadInt16();
				MapId = br.ReadInt16();
				NowID = br.ReadInt16();
				OldID = br.ReadInt16();
				StartID = br.ReadInt16();
				GoalID = br.ReadInt16();
				BackDirect = br.ReadInt16();
				for (int index = 0, max = TRAP_PADDING_MAX; index < max; index++)
				{
					TrapInfo[index] = br.ReadBoolean();
				}
			}
			public void save(ref BinaryWriter bw)
			{
				// 7 int16 fields followed by 4 booleans, 18 bytes in all.
				bw.Write(MapType);
				bw.Write(MapId);
				bw.Write(NowID);
				bw.Write(OldID);
				bw.Write(StartID);
				bw.Write(GoalID);
				bw.Write(BackDirect);
				for (int index = 0; index < TRAP_PADDING_MAX; index++)
				{
					bw.Write(TrapInfo[index]);
				}
			}
		};		// end struct PositionMassInfo

		/// <summary>
		/// StructLayout affects only the in-memory layout. The file format comes from
		/// WriteTempSugoroku and ReadTempSugoroku, which write four fields and no pads.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(
			System.Runtime.InteropServices.LayoutKind.Sequential
			,
			Pack = 4)]
		public struct TempSugorokuData
		{
			public short RouletteValue;
			public byte pad0;
			public byte pad1;
			public int HitReelId;
			public int HitBaseId;
			public int HitRateId;

			public void Clear()
			{
				// Sentinel state: HitReelId is -2 and the other fields are -1.
				RouletteValue = -1;
				HitReelId = -2;
				HitBaseId = -1;
				HitRateId = -1;
			}
		};

		public class ProbabilityInfo
		{
			/// <summary>
			/// The array lengths come from the parameters, but Init, load and save loop over
			/// ENEMY_IDS_LENGTH and BOSS_IDS_LENGTH. Data passes exactly those constants.
			/// </summary>
			public ProbabilityInfo(int enemyLength, int bossLength)
			{
				GetExp = 0;
				GetMedal = 0;
				GetEp = 0;
				//短縮
				EncountEnemyIds = new int[enemyLength];
				EncountEnemyNum = 0;
				BossIds = new int[bossLength];
				pad0 = 0;
			}
			//--参照---------------------------
			/// <アクセサ>

			public ushort GetExp { get; private set; }
			public ushort GetMedal { get; private set; }
			public ushort GetEp { get; private set; }
			public int[] EncountEnemyIds { get; private set; }
			public byte EncountEnemyNum { get; private set; }
			public int[] BossIds { get; private set; }
			public byte pad0;

			//--初期化-------------------------
			/// <Summary>
			/// 初期化
			/// </Summary>
			///
			public void Init(StageMasterTableEntity stageInfo)
			{
				// A null stage leaves every field unchanged.
				if (stageInfo == null)
				{
					return;
				}
				GetExp = (ushort)stageInfo.MagnificationExp;
				GetMedal = (ushort)stageInfo.MagnificationMedal;
				GetEp = (ushort)stageInfo.MagnificationEvent;
				for (int index = 0; index < ENEMY_IDS_LENGTH; index++) {
					EncountEnemyIds[index] = 0;
				}

				for (int index = 0; index < BOSS_IDS_LENGTH; index++)
				{
					BossIds[index] = 0;
				}

				EncountEnemyNum = 0;
				// Copies at most 10 enemy ids. EncountEnemyNum counts only positive ids, so ids 4,
				// 0, 9 give a count of 2 while all three stay in the array.
				if (stageInfo.EnemyId != null)
				{
					int max = stageInfo.EnemyId.Length;
					if (max > ENEMY_IDS_LENGTH) { max = ENEMY_IDS_LENGTH; }
					for (int index = 0; index < max; index++)
					{
						int enemyId = stageInfo.EnemyId[index];
						EncountEnemyIds[index] = enemyId;
						if (enemyId > 0)
						{
							EncountEnemyNum++;
						}
					}
				}
				if (stageInfo.BossId != null)
				{
					int max = stageInfo.BossId.Length;
					// Copies at most 3 boss ids; unused entries stay 0.
					if (max > BOSS_IDS_LENGTH) { max = BOSS_IDS_LENGTH; }
					for (int index = 0; index < max; index++)
					{
						BossIds[index] = stageInfo.BossId[index];
					}
				}
			}

			public int getEncountEnemyId(int index)
			{

				// An index outside 0..EncountEnemyNum-1 falls back to 0, and a non-positive id
				// falls back to the first id. With ids 4, 0, 9 and a count of 2: index 1 reads 0
				// and returns 4, and index 2 is out of range and also returns 4.
				if (index < 0 || index >= EncountEnemyNum)
				{
					index = 0;
				}
				int id = this.EncountEnemyIds[index];
				if (id <= 0)
				{
					id = this.EncountEnemyIds[0];
				}
				Log.i("getEncountEnemyId = "+id);
				return id;
			}

			public int[] getEncountBossIds()
			{
				List<int> list = new List<int>();
				// Stops at the first zero id, so ids 5, 0, 8 return only [5].
				for (int index = 0; index < BOSS_IDS_LENGTH; index++)
				{
					if (BossIds[index] == 0)
					{
						break;
					}
					list.Add(BossIds[index]);
					Log.i("getEncountBossId[" + (list.Count-1) + "] = " + BossIds[index]);
				}
				return list.ToArray();
			}

			//--読み込み書き込み--------------------
			/// <summary>
			/// 読込
			/// </summary>
			/// <param name="br">Br.</param>
			public void load(ref BinaryReader br)
			{
				// EncountEnemyNum is read back, not recomputed. Layout: three ushorts, 10 int32
				// enemy ids, one count byte, then 3 int32 boss ids, matching save.
				GetExp = br.ReadUInt16();
				GetMedal = br.ReadUInt16();
				GetEp = br.ReadUInt16();
				for (int index = 0; index < ENEMY_IDS_LENGTH; index++)
				{
					EncountEnemyIds[index] = br.ReadInt32();
				}
				EncountEnemyNum = br.ReadByte();
				for (int index = 0; index < BOSS_IDS_LENGTH; index++)
				{
					BossIds[index] = br.ReadInt32();
				}
			}

			/// 書込
			/// <summary>
			/// 書込
			/// </summary>
			/// <param name="bw">Bw.</param>
			public void save(ref BinaryWriter bw)
			{
				bw.Write(GetExp);
				bw.Write(GetMedal);
				bw.Write(GetEp);
				for (int index = 0; index < ENEMY_IDS_LENGTH; index++)
				{
					bw.Write(EncountEnemyIds[index]);
				}
				bw.Write(EncountEnemyNum);
				for (int index = 0; index < BOSS_IDS_LENGTH; index++)
				{
					bw.Write(BossIds[index]);
				}
			}
		};

		[System.Runtime.InteropServices.StructLayout(
			System.Runtime.InteropServices.LayoutKind.Sequential
			,
			Pack = 4)]
		public struct ItemInfo
		{
			public short Red777Ticket;
			public short Blue777Ticket;
			public short OrbTicket;
			public short HitTicket;
			public sbyte Orb;
			public sbyte Lithograph;
			public byte pad0;
			public byte pad1;

			public bool isHaveTicket()
			{
				// True if any of the four counts is positive; Orb and Lithograph are not
				// considered.
				if (Red777Ticket > 0) { return true; }
				if (Blue777Ticket > 0) { return true; }
				if (OrbTicket > 0) { return true; }
				if (HitTicket > 0) { return true; }
				return false;
			}

			public void AddTicket(int item_id, int num)
			{
				// Sets, rather than adds to, the count for one ticket. Ids 1 to 4 map to Red777,
				// Blue777, Orb and Hit, the same numbering getQueryParam emits, and any other id
				// is ignored.
				switch (item_id)
				{
					case 1: Red777Ticket = (short)num; break;
					case 2: Blue777Ticket = (short)num; break;
					case 3: OrbTicket = (short)num; break;
					case 4: HitTicket = (short)num; break;
				}
			}

			public void ClearTicket()
			{
				Red777Ticket = 0;
				Blue777Ticket = 0;
				OrbTicket = 0;
				HitTicket = 0;
			}

			public string getQueryParam()
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();

				// Clamps negative counts to zero on this struct. Because ItemInfo is a value type,
				// the clamp only persists when the method is called on the stored field, not on a
				// copy.
				if (this.Red777Ticket < 0) { this.Red777Ticket = 0; }
				if (this.Blue777Ticket < 0) { this.Blue777Ticket = 0; }
				if (this.OrbTicket < 0) { this.OrbTicket = 0; }
				if (this.HitTicket < 0) { this.HitTicket = 0; }

				// The result is four comma-separated JSON objects without enclosing brackets, for
				// example {"item_id":1,"num":2},{"item_id":2,"num":0},...
				sb.Append("{\"item_id\":1,\"num\":" + this.Red777Ticket.ToString() + "},");
				sb.Append("{\"item_id\":2,\"num\":" + this.Blue777Ticket.ToString() + "},");
				sb.Append("{\"item_id\":3,\"num\":" + this.OrbTicket.ToString() + "},");
				sb.Append("{\"item_id\":4,\"num\":" + this.HitTicket.ToString() + "}");

				string result = sb.ToString();
				sb.Remove(0, sb.Length);
				sb = null;

				return result;
			}
		};

		[System.Runtime.InteropServices.StructLayout(
			System.Runtime.InteropServices.LayoutKind.Sequential
			,
			Pack = 4)]
		public struct StockCharaCardInfo
		{
			public ushort StockWorldId;
			public ushort StockStageId;
			public uint StockSerialNo;
			public int StockBonusID;
			public ushort TotalStockCard;
			public ushort MinStockCard;
			public ushort UserGetCard;
			public ushort StageGetCard;
			public ushort UserStockCard;
			public ushort TempStockCard;

			/// <summary>
			/// Sets the stage identity and the two stock limits, and zeroes all four running
			/// counters.
			/// </summary>
			public void InitStockCard(ushort worldId,
										ushort stageId,
										uint serialNo,
										int bonusId,
										ushort total,
										ushort min)
			{
				this.StockWorldId = worldId;
				this.StockStageId = stageId;
				this.StockSerialNo = serialNo;
				this.StockBonusID = bonusId;
				this.TotalStockCard = total;
				this.MinStockCard = min;
				this.UserGetCard = 0;
				this.StageGetCard = 0;
				this.UserStockCard = 0;
				this.TempStockCard = 0;
				Log.i("==> InitStockCard : " + serialNo + "-" + bonusId + " total=" + total + ", min=" + min);
			}
			public int getNowTotalStockCard()
			{
				// Example: TotalStockCard 5, MinStockCard 1, nothing obtained yet, UserStockCard 2
				// and TempStockCard 1 give 5 + 2 + 1 = 8. Once any card has been obtained, the
				// base drops to 1, giving 4.
				int baseStageStockCard = getBaseStageStockCard();
				return (baseStageStockCard + UserStockCard + TempStockCard);
			}
			public int getBaseStageStockCard()
			{
				int baseStageStockCard = TotalStockCard;
				// The full stage stock applies only while nothing has been obtained; after the
				// first obtain only MinStockCard remains available.
				if (getNowGetCardNum() > 0)
				{
					baseStageStockCard = MinStockCard;
				}
				return baseStageStockCard;
			}

			public int getNowGetCardNum()
			{
				return (UserGetCard + StageGetCard);
			}

			/// <summary>
			/// On a clear, the stage base and the user stock plus temp stock are moved into the
			/// obtained counters, and the user stock empties. Otherwise the temp stock is banked
			/// into the user stock. The temp stock is zeroed either way. Example: base 5, user 2,
			/// temp 1 and a clear give StageGetCard += 5, UserGetCard += 3, and UserStockCard 0.
			/// </summary>
			public void stockCardByClearBonus(bool fGetClear)
			{
				if (fGetClear)
				{
					StageGetCard += (ushort)getBaseStageStockCard();
					UserGetCard += (ushort)(UserStockCard + TempStockCard);
					UserStockCard = 0;
				}
				else
				{
					UserStockCard += TempStockCard;
				}
				TempStockCard = 0;
			}

			public string getStockQueryParam(bool fStageClear)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();

				// A zero bonus id produces "stock_bonus":null and leaves the counters alone.
				if (StockBonusID == 0)
				{
					sb.Append("\"stock_bonus\":null");
				}
				else
				{
					sb.Append("\"stock_bonus\":{");

					ushort tmpUserStockCard = this.UserStockCard;
					ushort tmpUserGetCard = this.UserGetCard;
					ushort tmpStageGetCard = this.StageGetCard;

					// Without a stage clear, the obtained cards are reported as user stock and
					// nothing counts as obtained. The originals saved above are restored after the
					// string is built, so the struct is unchanged on return.
					if (!fStageClear) {
						this.UserStockCard += this.UserGetCard;
						this.UserGetCard = 0;
						this.StageGetCard = 0;
					}

					int nowGetCardNum = getNowGetCardNum();
					sb.Append("\"bonus_serial\":" + this.StockSerialNo.ToString() + ",");
					sb.Append("\"bonus_id\":" + this.StockBonusID.ToString() + ",");
					sb.Append("\"stock\":" + this.TotalStockCard.ToString() + ",");

					// stock_get is 1 when any card is obtained, and fast_stock then carries
					// UserGetCard. Example: UserGetCard 3 and StageGetCard 5 with a clear give
					// "stock_get":1 and "fast_stock":3.
					if (nowGetCardNum > 0)
					{
						//ゲット済みとして入っている
						sb.Append("\"stock_get\":1,");
						sb.Append("\"fast_stock\":" + this.UserGetCard.ToString() + ",");
					}
					else
					{
						sb.Append("\"stock_get\":0,");
						sb.Append("\"fast_stock\":0,");
					}
					sb.Append("\"user_stock\":" + this.UserStockCard.ToString());
					sb.Append("}");

					this.UserStockCard = tmpUserStockCard;
					this.UserGetCard = tmpUserGetCard;
					this.StageGetCard = tmpStageGetCard;
				}

				string result = sb.ToString();
				sb.Remove(0, sb.Length);
				sb = null;

				return result;
			}
		};

		[System.Runtime.InteropServices.StructLayout(
			System.Runtime.InteropServices.LayoutKind.Sequential
			,
			Pack = 4)]
		public struct BonusInfo
		{
			/// <summary>
			/// Every backing field holds the ConvertMemory-encoded value. The public properties
			/// below decode on get and encode on set, so the fields should only be touched through
			/// them.
			/// </summary>
			int medal;
			int exp;
			int crystal;
			int soul;
			int eventPoint;
			int ancientDocOfLife;
			int ancientDocOfPower;
			byte boxRed;
			byte boxSilver;
			byte boxGold;
			byte boxPlatinum;
			byte boxRainbow;
			byte charaRed;
			byte charaWhite;
			byte charaGold;
			byte charaBlack;
			byte charaRainbow;
			byte key;
			byte red777Ticket;
			byte blue777Ticket;
			byte orbTicket;
			byte hitTicket;
			sbyte lithograph;
			public byte pad1;

			public int Medal
			{
				get { return ConvertMemory.decode(medal); }
				set { medal = ConvertMemory.encode(value); }
			}
			public int Exp
			{
				get { return ConvertMemory.decode(exp); }
				set { exp = ConvertMemory.encode(value); }
			}
			public int Crystal
			{
				get { return ConvertMemory.decode(crystal); }
				set { crystal = ConvertMemory.encode(value); }
			}
			public int Soul
			{
				get { return ConvertMemory.decode(soul); }
				set { soul = ConvertMemory.encode(value); }
			}
			public int EventPoint
			{
				get { return ConvertMemory.decode(eventPoint); }
				set { eventPoint = ConvertMemory.encode(value); }
			}
			public int AncientDocOfLife
			{
				get { return ConvertMemory.decode(ancientDocOfLife); }
				set { ancientDocOfLife = ConvertMemory.encode(value); }
			}
			public int AncientDocOfPower
			{
				get { return ConvertMemory.decode(ancientDocOfPower); }
				set { ancientDocOfPower = ConvertMemory.encode(value); }
			}
			public byte BoxRed
			{
				get { return ConvertMemory.decode(boxRed); }
				set { boxRed = ConvertMemory.encode(value); }
			}
			public byte BoxSilver
			{
				get { return ConvertMemory.decode(boxSilver); }
				set { boxSilver = ConvertMemory.encode(value); }
			}
			public byte BoxGold
			{
				get { return ConvertMemory.decode(boxGold); }
				set { boxGold = ConvertMemory.encode(value); }
			}
			public byte BoxPlatinum
			{
				get { return ConvertMemory.decode(boxPlatinum); }
				set { boxPlatinum = ConvertMemory.encode(value); }
			}
			public byte BoxRainbow
			{
				get { return ConvertMemory.decode(boxRainbow); }
				set { boxRainbow = ConvertMemory.encode(value); }
			}
			public byte CharaRed
			{
				get { return ConvertMemory.decode(charaRed); }
				set { charaRed = ConvertMemory.encode(value); }
			}
			public byte CharaWhite
			{
				get { return ConvertMemory.decode(charaWhite); }
				set { charaWhite = ConvertMemory.encode(value); }
			}
			public byte CharaGold
			{
				get { return ConvertMemory.decode(charaGold); }
				set { charaGold = ConvertMemory.encode(value); }
			}
			public byte CharaBlack
			{
				get { return ConvertMemory.decode(charaBlack); }
				set { charaBlack = ConvertMemory.encode(value); }
			}
			public byte CharaRainbow
			{
				get { return ConvertMemory.decode(charaRainbow); }
				set { charaRainbow = ConvertMemory.encode(value); }
			}
			public byte Key
			{
				get { return ConvertMemory.decode(key); }
				set { key = ConvertMemory.encode(value); }
			}
			public byte Red777Ticket
			{
				get { return ConvertMemory.decode(red777Ticket); }
				set { red777Ticket = ConvertMemory.encode(value); }
			}
			public byte Blue777Ticket
			{
				get { return ConvertMemory.decode(blue777Ticket); }
				set { blue777Ticket = ConvertMemory.encode(value); }
			}
			public byte OrbTicket
			{
				get { return ConvertMemory.decode(orbTicket); }
				set { orbTicket = ConvertMemory.encode(value); }
			}
			public byte HitTicket
			{
				get { return ConvertMemory.decode(hitTicket); }
				set { hitTicket = ConvertMemory.encode(value); }
			}
			public sbyte Lithograph
			{
				get { return ConvertMemory.decode(lithograph); }
				set { lithograph = ConvertMemory.encode(value); }
			}

			/// <summary>
			/// Sums the five decoded box counters.
			/// </summary>
			public int GetBoxValue()
			{
				return (this.BoxRed + this.BoxSilver + this.BoxGold + this.BoxPlatinum + this.BoxRainbow);
			}
		}

		[System.Runtime.InteropServices.StructLayout(
			System.Runtime.InteropServices.LayoutKind.Sequential
			,
			Pack = 4)]
		public struct TutorialInfo
		{
			public int RouletteIndex;
			public int TresureSlotIndex;
			public int JackpotSlotIndex;
			public int SelectDirIndex;
			public int TutorialTurn;

			/// <summary>
			/// -1 in every field marks the tutorial step indexes as unset.
			/// </summary>
			public void Initialize()
			{
				RouletteIndex = -1;
				TresureSlotIndex = -1;
				JackpotSlotIndex = -1;
				SelectDirIndex = -1;
				TutorialTurn = -1;
			}
		}

		[System.Runtime.InteropServices.StructLayout(
			System.Runtime.InteropServices.LayoutKind.Sequential
			,
			Pack = 4)]
		public struct EventInfo
		{
			public byte Category;
			public uint Version;
			public bool PointOn;
			public ushort SmashEnemyNum;

			/// <summary>
			/// Version is not reset here and keeps its previous value.
			/// </summary>
			public void Initialize()
			{
				Category = 0;
				PointOn = false;
				SmashEnemyNum = 0;
			}
		}

		public class Data
		{
			public const int COUNT_STATUS_UP_MAX = 2;

			public Data()
			{
				// Allocates every member once. initialize later resets values inside these objects
				// but does not reallocate them.
				CurrentMass = new PositionMassInfo();
				PrevMass = new PositionMassInfo();
				Roulette = new RouletteInfo();
				TempSugoroku = new TempSugorokuData();
				Probability = new ProbabilityInfo(ENEMY_IDS_LENGTH, BOSS_IDS_LENGTH);
				Item = new ItemInfo();
				Bonus = new BonusInfo();
				StockCard = new StockCharaCardInfo();
				ActiveSkill = new ActiveSkillInfo();
				Tutorial = new TutorialInfo();
				// Skill slots start null. SugorokuData.Read creates a SkillInfo only for slots the
				// file marks as present.
				Skill = new SkillInfo[PLAYER_SKILL_MAX];
				for (int index = 0; index < PLAYER_SKILL_MAX; index++)
				{
					Skill[index] = null;
				}
				PlayerParam = new UnitParameter[PLAYER_UNIT_MAX];
				for (int index = 0; index < PLAYER_UNIT_MAX; index++)
				{
					// PlayerParam holds value types, so each slot is already a zeroed struct; this
					// assignment does the same thing explicitly.
					PlayerParam[index] = new UnitParameter();
				}
				HelperData = new FriendMasterTableEntity();
				Event = new EventInfo();

				this.SugorokuSkill = new Sugoroku.Api.Db.Master.SkillTableEntity[PLAYER_UNIT_MAX];
				for (int i = 0; i < PLAYER_UNIT_MAX; i++) {
					this.SugorokuSkill[i] = null;
				}
				this.LeaderSkill = new Sugoroku.Api.Db.Master.SkillTableEntity[LEADER_UNIT_MAX];
				for (int i = 0; i < LEADER_UNIT_MAX; i++) {
					this.LeaderSkill[i] = null;
				}
				this.SkillProgressTurn = new short[PLAYER_UNIT_MAX];
				for (int i = 0; i < PLAYER_UNIT_MAX; i++) {
					this.SkillProgressTurn[i] = 0;
				}
				this.CountStatusUp = new byte[COUNT_STATUS_UP_MAX];
				for (int i = 0; i < COUNT_STATUS_UP_MAX; i++) {
					this.CountStatusUp[i] = 0;
				}
			}

			/// <アクセサ>
			public int TotalHp
			{
				get
				{
					// Every accessor in Data keeps the encoded form in its private field and
					// returns the decoded one. Write reads through these properties, so the file
					// holds plain values, and Read stores through them, so memory holds encoded
					// ones.
					return ConvertMemory.decode(totalHp);
				}
				set
				{
					totalHp = ConvertMemory.encode(value);
				}
			}

			public int TotalMaxHp
			{
				get
				{
					return ConvertMemory.decode(totalMaxHp);
				}
				set
				{
					totalMaxHp = ConvertMemory.encode(value);
				}
			}

			public sbyte SkillStone0
			{
				get
				{
					return ConvertMemory.decode(skillStone0);
				}
				set
				{
					skillStone0 = ConvertMemory.encode(value);
				}
			}

			public sbyte SkillStone1
			{
				get
				{
					return ConvertMemory.decode(skillStone1);
				}
				set
				{
					skillStone1 = ConvertMemory.encode(value);
				}
			}

			public sbyte SkillStone2
			{
				get
				{
					return ConvertMemory.decode(skillStone2);
				}
				set
				{
					skillStone2 = ConvertMemory.encode(value);
				}
			}

			public sbyte SkillStone3
			{
				get
				{
					return ConvertMemory.decode(skillStone3);
				}
				set
				{
					skillStone3 = ConvertMemory.encode(value);
				}
			}

			public float DropRevise
			{
				get
				{
					return ConvertMemory.decode(dropRevise);
				}
				set
				{
					dropRevise = ConvertMemory.encode(value);
				}
			}

			public byte SpinInvalidCount
			{
				get
				{
					return ConvertMemory.decode(spinInvalidCount);
				}
				set
				{
					spinInvalidCount = ConvertMemory.encode(value);
				}
			}

			public sbyte BattleIndex
			{
				get
				{
					return ConvertMemory.decode(battleIndex);
				}
				set
				{
					battleIndex = ConvertMemory.encode(value);
				}
			}

			public short Category
			{
				get
				{
					return ConvertMemory.decode(category);
				}

				set
				{
					category = ConvertMemory.encode(value);
				}
			}

			public short World
			{
				get
				{
					return ConvertMemory.decode(world);
				}
				set
				{
					world = ConvertMemory.encode(value);
				}
			}

			public short Stage
			{
				get
				{
					return ConvertMemory.decode(stage);
				}
				set
				{
					stage = ConvertMemory.encode(value);
				}
			}

			public short DeckIndex
			{
				get
				{
					return ConvertMemory.decode(deckIndex);
				}
				set
				{
					deckIndex = ConvertMemory.encode(value);
				}
			}
			//--初期化------------------------
			public void initialize()
			{
				// Resets session values without reallocating anything: BattleIndex -1, HelperIndex
				// 5, both positions on map -1, leader and board skills null. SkillStone1 to 3,
				// Skill, PlayerParam, Probability, Item, Bonus, StockCard, Roulette, RetireFlg and
				// ScenarioStatus keep their values.
				TotalHp = 0;
				TotalMaxHp = 0;
				SkillStone0 = 0;
				DropRevise = 0;
				SpinInvalidCount = 0;
				BattleIndex = -1;
				Category = 0;
				World = 0;
				Stage = 0;
				DeckIndex = 0;
				InstanceCode = string.Empty;
				BackGround = string.Empty;
				SpecialRule = 0;
				IsTutorial = false;
				IsResult = false;
				IsBtl = false;
				IsBtlFinish = false;
				// Two entries, matching COUNT_STATUS_UP_MAX.
				CountStatusUp[0] = 0;
				CountStatusUp[1] = 0;
				HelperIndex = 5;
				Tutorial.Initialize();
				for (int def = 0; def < PLAYER_UNIT_MAX; def++) {
					SugorokuSkill[def] = null;
				}
				for (int ldr = 0; ldr < LEADER_UNIT_MAX; ldr++) {
					LeaderSkill[ldr] = null;
				}
				for (int i = 0; i < PLAYER_UNIT_MAX; i++) {
					SkillProgressTurn[i] = 0;
				}

				// MapId -1 on both positions is what makes IsSugorokuStart return false.
				CurrentMass.initialize(0, -1);
				PrevMass.initialize(0, -1);
				Event.Initialize();
				TempSugoroku.Clear();
			}

			//――ワールド-BGM-INDEX-----------
			public int getWorldBgmIndex()
			{
				// A negative world maps to 5; otherwise the last decimal digit is added to 5.
				// Example: World 23 gives 5 + 3 = 8.
				if (World < 0)		{   return(5);  }
				int index = World % 10;
				return (5 + index);
			}
			public int getBonusCardNum()
			{
				// Obtained stock cards plus the decoded CharaBlack count.
				return StockCard.getNowGetCardNum() + Bonus.CharaBlack;
			}
			public int GetCharaBoxValue()
			{
				// Uses getBonusCardNum in place of the plain CharaBlack count, so obtained stock
				// cards are included in this total.
				return Bonus.CharaRed + Bonus.CharaWhite + Bonus.CharaGold + getBonusCardNum() + Bonus.CharaRainbow;
			}

			/// <summary>
			/// Does nothing for an out-of-range index or a null argument. Otherwise it reuses or
			/// creates the slot's entity, copies the skill into it, and then overrides the name
			/// with the card's skill name.
			/// </summary>
			public void setLeaderSkill(int index, SkillTableEntity skill, CardSkillTableEntity cardSkill) {
				if (LeaderSkill == null) {
					return;
				}
				if (index < 0 || index >= LEADER_UNIT_MAX) {
					return;
				}
				if (skill == null || cardSkill == null) {
					return;
				} 
				if (this.LeaderSkill[index] == null) {
					this.LeaderSkill[index] = new SkillTableEntity();
				}
				this.LeaderSkill[index].copy(skill);
				this.LeaderSkill[index].Name = cardSkill.SkillName;
			}

			// ----------------------------------
			// 変数参照
			int totalHp;
			int totalMaxHp;
			sbyte skillStone0;
			sbyte skillStone1;
			sbyte skillStone2;
			sbyte skillStone3;
			float dropRevise = 0.0f;
			byte spinInvalidCount;
			/// <summary>
			/// Serialized right after SpinInvalidCount.
			/// </summary>
			public bool RetireFlg;
			public byte pad0;

			sbyte battleIndex = 0;
			short category = 0;
			short world = 0;
			short stage = 0;
			short deckIndex = 0;

			public string InstanceCode;
			public string BackGround;
			public byte SpecialRule;
			public byte ScenarioStatus;
			byte pad1;

			public bool IsTutorial;
			public bool IsResult;
			public bool IsBtl;
			public bool IsBtlFinish;

			public PositionMassInfo CurrentMass { get; private set; }
			public PositionMassInfo PrevMass { get; private set; }

			/// <summary>
			/// Roulette, TempSugoroku, Item, Bonus, StockCard, ActiveSkill, Tutorial and Event are
			/// public fields rather than properties, because the Read and Write helpers take them
			/// by ref, which a property does not allow.
			/// </summary>
			public RouletteInfo Roulette;

			public TempSugorokuData TempSugoroku;
			public ProbabilityInfo Probability { get; private set; }
			public ItemInfo Item;
			public BonusInfo Bonus;
			public StockCharaCardInfo StockCard;
			public ActiveSkillInfo ActiveSkill;
			public TutorialInfo Tutorial;
			public EventInfo Event;

			public FriendMasterTableEntity HelperData;
			/// <summary>
			/// HelperIndex, SBSlotLotId and HBSlotLotId are not serialized; only HelperData's
			/// CardId and isFriend are.
			/// </summary>
			public int HelperIndex;

			// SBSlotData LotteryID
			public int SBSlotLotId;
			// HBSlotData LotteryID
			public int HBSlotLotId;

			public Sugoroku.Api.Db.Master.SkillTableEntity[] SugorokuSkill { get; private set; }
			public Sugoroku.Api.Db.Master.SkillTableEntity[] LeaderSkill { get; private set; }
			public SkillInfo[] Skill { get; private set; }
			public short[] SkillProgressTurn { get; private set; }
			public UnitParameter[] PlayerParam { get; private set; }
			public byte[] CountStatusUp { get; private set; }
		};

		[System.Runtime.InteropServices.StructLayout(
			System.Runtime.InteropServices.LayoutKind.Sequential
			,
			Pack = 4)]
		public struct ActiveSkillInfo
		{
			/// <summary>
			/// Only DejavuValue is serialized, as one byte.
			/// </summary>
			public byte DejavuValue;
			public byte pad0;
			public byte pad1;
			public byte pad2;
		};

		[System.Runtime.InteropServices.StructLayout(
			System.Runtime.InteropServices.LayoutKind.Sequential
			,
			Pack = 4)]
		public struct RouletteInfo
		{
			/// <summary>
			/// Serialized as two signed bytes, Val then MaxVal.
			/// </summary>
			public sbyte Val;
			public sbyte MaxVal;
			public byte pad0;
			public byte pad1;
		};

		//--書き込み--------------------
		void WriteRoulette(ref BinaryWriter bw, ref RouletteInfo roulette)
		{
			bw.Write(roulette.Val);
			bw.Write(roulette.MaxVal);
		}

		void WriteTempSugoroku(ref BinaryWriter bw, ref TempSugorokuData temp)
		{
			// A positive result means the header is older than 1.0.2, and this block is absent
			// from files of that age.
			if (SaveManager.Instance.header.CompareVersion(1, 0, 2) > 0)
			{
				return;
			}
			bw.Write(temp.RouletteValue);
			bw.Write(temp.HitReelId);
			bw.Write(temp.HitBaseId);
			bw.Write(temp.HitRateId);
		}

		void WriteItem(ref BinaryWriter bw, ref ItemInfo item)
		{
			// Always writes the four counts as int16. ReadItem also accepts the single-byte form
			// used by files older than 1.0.1.
			bw.Write(item.Red777Ticket);
			bw.Write(item.Blue777Ticket);
			bw.Write(item.OrbTicket);
			bw.Write(item.HitTicket);
			bw.Write(item.Orb);
			bw.Write(item.Lithograph);
		}

		void WriteBonus(ref BinaryWriter bw, ref BonusInfo bonus)
		{
			// Writes decoded values through the properties: seven int32 values, then fourteen
			// bytes and one signed byte, which ReadBonus consumes in the same order.
			bw.Write(bonus.Medal);
			bw.Write(bonus.Exp);
			bw.Write(bonus.Crystal);
			bw.Write(bonus.Soul);
			bw.Write(bonus.EventPoint);
			bw.Write(bonus.AncientDocOfLife);
			bw.Write(bonus.AncientDocOfPower);
			bw.Write(bonus.BoxRed);
			bw.Write(bonus.BoxSilver);
			bw.Write(bonus.BoxGold);
			bw.Write(bonus.BoxPlatinum);
			bw.Write(bonus.BoxRainbow);
			bw.Write(bonus.CharaRed);
			bw.Write(bonus.CharaWhite);
			bw.Write(bonus.CharaGold);
			bw.Write(bonus.CharaBlack);
			bw.Write(bonus.CharaRainbow);
			bw.Write(bonus.Red777Ticket);
			bw.Write(bonus.Blue777Ticket);
			bw.Write(bonus.OrbTicket);
			bw.Write(bonus.HitTicket);
			bw.Write(bonus.Lithograph);
		}

		void WriteStockCard(ref BinaryWriter bw, ref StockCharaCardInfo stock)
		{
			bw.Write(stock.StockWorldId);
			bw.Write(stock.StockStageId);
			bw.Write(stock.StockSerialNo);
			bw.Write(stock.StockBonusID);
			bw.Write(stock.TotalStockCard);
			bw.Write(stock.MinStockCard);
			bw.Write(stock.UserGetCard);
			bw.Write(stock.StageGetCard);
			bw.Write(stock.UserStockCard);
			bw.Write(stock.TempStockCard);
		}

		void WriteActiveSkill(ref BinaryWriter bw, ref ActiveSkillInfo active)
		{
			bw.Write(active.DejavuValue);
		}

		void WriteTutorial(ref BinaryWriter bw, ref TutorialInfo tute)
		{
			bw.Write(tute.RouletteIndex);
			bw.Write(tute.TresureSlotIndex);
			bw.Write(tute.JackpotSlotIndex);
			bw.Write(tute.SelectDirIndex);
			bw.Write(tute.TutorialTurn);
		}

		void WriteHelper(ref BinaryWriter bw, ref FriendMasterTableEntity helper)
		{
			// Only the helper's CardId, as int32, and isFriend are stored.
			bw.Write(helper.CardId);
			bw.Write(helper.isFriend);
		}

		void WriteEvent(ref BinaryWriter bw, ref EventInfo ev)
		{
			bw.Write(ev.Category);
			bw.Write(ev.Version);
			bw.Write(ev.PointOn);
			bw.Write(ev.SmashEnemyNum);
		}

		/// <summary>
		/// Layout: scalar session values and strings, the IsBtl flag (1.0.2 and later), the
		/// status-up bytes, per-unit skill turns, both positions, roulette, probability, items,
		/// bonus, stock card, active skill, the 28 flagged skill slots, tutorial, 6 unit records,
		/// helper, event, and the temp block last. Read follows the same order.
		/// </summary>
		public override void Write(ref BinaryWriter bw)
		{
			bw.Write(data.TotalHp);
			bw.Write(data.TotalMaxHp);
			bw.Write(data.SkillStone0);
			bw.Write(data.DropRevise);
			bw.Write(data.SpinInvalidCount);
			bw.Write(data.RetireFlg);
			bw.Write(data.BattleIndex);
			bw.Write(data.Category);
			bw.Write(data.World);
			bw.Write(data.Stage);
			bw.Write(data.DeckIndex);
			// InstanceCode and BackGround must be non-null here; initialize sets them to empty
			// strings.
			bw.Write(data.InstanceCode);
			bw.Write(data.BackGround);
			bw.Write(data.SpecialRule);
			bw.Write(data.ScenarioStatus);
			bw.Write(data.IsTutorial);
			bw.Write(data.IsResult);
			if (SaveManager.Instance.header.CompareVersion(1, 0, 2) <= 0)
			{
				bw.Write(data.IsBtl);
			}
			bw.Write(data.IsBtlFinish);
			for (int index = 0; index < Data.COUNT_STATUS_UP_MAX; index++)
			{
				bw.Write(data.CountStatusUp[index]);
			}
			for (int index = 0; index < PLAYER_UNIT_MAX; index++)
			{
				bw.Write(data.SkillProgressTurn[index]);
			}
			data.CurrentMass.save(ref bw);
			data.PrevMass.save(ref bw);
			WriteRoulette(ref bw, ref data.Roulette);
			data.Probability.save(ref bw);
			WriteItem(ref bw, ref data.Item);
			WriteBonus(ref bw, ref data.Bonus);
			WriteStockCard(ref bw, ref data.StockCard);
			WriteActiveSkill(ref bw, ref data.ActiveSkill);
			for (int index = 0; index < PLAYER_SKILL_MAX; index++)
			{
				// A presence flag precedes each slot, so the reader knows whether a SkillInfo body
				// follows.
				if (data.Skill[index] == null)
				{
					bw.Write(false);
				}
				else
				{
					bw.Write(true);
					data.Skill[index].save(ref bw);
				}
			}
			WriteTutorial(ref bw, ref data.Tutorial);
			for (int index = 0; index < PLAYER_UNIT_MAX; index++)
			{
				data.PlayerParam[index].save(ref bw);
			}
			WriteHelper(ref bw, ref data.HelperData);
			WriteEvent(ref bw, ref data.Event);
			// Written last and only for 1.0.2 and later, so files older than that simply end
			// before this block.
			WriteTempSugoroku(ref bw, ref data.TempSugoroku);
		}

		//--読み込み--------------------
		void ReadRoulette(ref BinaryReader br, ref RouletteInfo roulette)
		{
			roulette.Val = br.ReadSByte();
			roulette.MaxVal = br.ReadSByte();
		}

		void ReadTempSugoroku(ref BinaryReader br, ref TempSugorokuData temp)
		{
			if (SaveManager.Instance.header.CompareVersion(1, 0, 2) > 0)
			{
				return;
			}
			temp.RouletteValue = br.ReadInt16();
			temp.HitReelId = br.ReadInt32();
			temp.HitBaseId = br.ReadInt32();
			temp.HitRateId = br.ReadInt32();
		}

		void ReadItem(ref BinaryReader br, ref ItemInfo item)
		{
			// Files older than 1.0.1 stored the ticket counts as single signed bytes. Example:
			// with stored 1.0.0, CompareVersion(1, 0, 1) is 1, so four bytes are read instead of
			// four int16 values.
			if (SaveManager.Instance.header.CompareVersion(1, 0, 1) > 0)
			{
				item.Red777Ticket = br.ReadSByte();
				item.Blue777Ticket = br.ReadSByte();
				item.OrbTicket = br.ReadSByte();
				item.HitTicket = br.ReadSByte();
			}
			else
			{
				item.Red777Ticket = br.ReadInt16();
				item.Blue777Ticket = br.ReadInt16();
				item.OrbTicket = br.ReadInt16();
				item.HitTicket = br.ReadInt16();
			}
			item.Orb = br.ReadSByte();
			item.Lithograph = br.ReadSByte();
		}

		void ReadBonus(ref BinaryReader br, ref BonusInfo bonus)
		{
			bonus.Medal = br.ReadInt32();
			bonus.Exp = br.ReadInt32();
			bonus.Crystal = br.ReadInt32();
			bonus.Soul = br.ReadInt32();
			bonus.EventPoint = br.ReadInt32();
			bonus.AncientDocOfLife = br.ReadInt32();
			bonus.AncientDocOfPower = br.ReadInt32();
			bonus.BoxRed = br.ReadByte();
			bonus.BoxSilver = br.ReadByte();
			bonus.BoxGold = br.ReadByte();
			bonus.BoxPlatinum = br.ReadByte();
			bonus.BoxRainbow = br.ReadByte();
			bonus.CharaRed = br.ReadByte();
			bonus.CharaWhite = br.ReadByte();
			bonus.CharaGold = br.ReadByte();
			bonus.CharaBlack = br.ReadByte();
			bonus.CharaRainbow = br.ReadByte();
			bonus.Red777Ticket = br.ReadByte();
			bonus.Blue777Ticket = br.ReadByte();
			bonus.OrbTicket = br.ReadByte();
			bonus.HitTicket = br.ReadByte();
			bonus.Lithograph = br.ReadSByte();
		}

		void ReadStockCard(ref BinaryReader br, ref StockCharaCardInfo stock)
		{
			stock.StockWorldId = br.ReadUInt16();
			stock.StockStageId = br.ReadUInt16();
			stock.StockSerialNo = br.ReadUInt32();
			stock.StockBonusID = br.ReadInt32();
			stock.TotalStockCard = br.ReadUInt16();
			stock.MinStockCard = br.ReadUInt16();
			stock.UserGetCard = br.ReadUInt16();
			stock.StageGetCard = br.ReadUInt16();
			stock.UserStockCard = br.ReadUInt16();
			stock.TempStockCard = br.ReadUInt16();
		}

		void ReadActiveSkill(ref BinaryReader br, ref ActiveSkillInfo active)
		{
			active.DejavuValue = br.ReadByte();
		}

		void ReadTutorial(ref BinaryReader br, ref TutorialInfo tute)
		{
			tute.RouletteIndex = br.ReadInt32();
			tute.TresureSlotIndex = br.ReadInt32();
			tute.JackpotSlotIndex = br.ReadInt32();
			tute.SelectDirIndex = br.ReadInt32();
			tute.TutorialTurn = br.ReadInt32();
		}

		void ReadHelper(ref BinaryReader br, ref FriendMasterTableEntity helper)
		{
			helper.CardId = br.ReadInt32();
			helper.isFriend = br.ReadBoolean();
		}

		void ReadEvent(ref BinaryReader br, ref EventInfo ev)
		{
			ev.Category = br.ReadByte();
			ev.Version = br.ReadUInt32();
			ev.PointOn = br.ReadBoolean();
			ev.SmashEnemyNum = br.ReadUInt16();
		}

		/// <summary>
		/// Assigns through the Data properties, so the values are encoded again as they are stored.
		/// Each read matches the width of the write at the same position.
		/// </summary>
		public override void Read(ref BinaryReader br)
		{
			data.TotalHp = br.ReadInt32();
			data.TotalMaxHp = br.ReadInt32();
			data.SkillStone0 = br.ReadSByte();
			data.DropRevise = br.ReadSingle();
			data.SpinInvalidCount = br.ReadByte();
			data.RetireFlg = br.ReadBoolean();
			data.BattleIndex = br.ReadSByte();
			data.Category = br.ReadInt16();
			data.World = br.ReadInt16();
			data.Stage = br.ReadInt16();
			data.DeckIndex = br.ReadInt16();
			data.InstanceCode = br.ReadString();
			data.BackGround = br.ReadString();
			data.SpecialRule = br.ReadByte();
			data.ScenarioStatus = br.ReadByte();
			data.IsTutorial = br.ReadBoolean();
			data.IsResult = br.ReadBoolean();
			if (SaveManager.Instance.header.CompareVersion(1, 0, 2) <= 0)
			{
				data.IsBtl = br.ReadBoolean();
			}
			data.IsBtlFinish = br.ReadBoolean();
			for (int index = 0; index < Data.COUNT_STATUS_UP_MAX; index++)
			{
				data.CountStatusUp[index] = br.ReadByte();
			}
			for (int index = 0; index < PLAYER_UNIT_MAX; index++)
			{
				data.SkillProgressTurn[index] = br.ReadInt16();
			}
			data.CurrentMass.load(ref br);
			data.PrevMass.load(ref br);
			ReadRoulette(ref br, ref data.Roulette);
			data.Probability.load(ref br);
			ReadItem(ref br, ref data.Item);
			ReadBonus(ref br, ref data.Bonus);
			ReadStockCard(ref br, ref data.StockCard);
			ReadActiveSkill(ref br, ref data.ActiveSkill);
			for (int index = 0; index < PLAYER_SKILL_MAX; index++)
			{
				// A false flag leaves that slot's existing object, or null, untouched rather than
				// clearing it.
				if (br.ReadBoolean())
				{
					if (data.Skill[index] == null)
					{
						data.Skill[index] = new SkillInfo();
					}
					data.Skill[index].load(ref br);
				}
			}
			ReadTutorial(ref br, ref data.Tutorial);
			for (int index = 0; index < PLAYER_UNIT_MAX; index++)
			{
				// Calling load on the array element changes the stored struct itself; copying the
				// element to a local first would lose the loaded values.
				data.PlayerParam[index].load(ref br);
			}
			ReadHelper(ref br, ref data.HelperData);
			ReadEvent(ref br, ref data.Event);
			ReadTempSugoroku(ref br, ref data.TempSugoroku);
		}
	}

	//必要な処理の定義
	protected override void init()
	{
	}

	/// <summary>
	/// These three instances are the objects WriteBuffer and ReadBuffer stream.
	/// </summary>
	public BtlData btldata = new BtlData();
	public SugorokuData sugorokudata = new SugorokuData();
	public SaveHeader header = new SaveHeader();

	protected override void WriteBuffer(ref BinaryWriter bw)
	{
		// The header goes first so that it is stamped with the current version before the other
		// components check it, and the order header, board, battle must match ReadBuffer.
		header.Write(ref bw);
		sugorokudata.Write(ref bw);
		btldata.Write(ref bw);
	}

	protected override void ReadBuffer(ref BinaryReader br)
	{
		// Reading the header first loads the file's version, which the board and battle readers
		// then use to decide which optional fields exist.
		header.Read(ref br);
		sugorokudata.Read(ref br);
		btldata.Read(ref br);
	}

	public static void DeleteData()
	{
		// Any exception from the delete is logged and swallowed, so callers get no failure signal.
		try{
			File.Delete(saveFileName);
		}
		catch (Exception) {
			Log.i("SaveManager DeleteData Error");
		}
	}

	public static bool IsExistData()
	{
		// Reports only whether the file exists; its contents are not checked.
		return (File.Exists(saveFileName));
	}
}
