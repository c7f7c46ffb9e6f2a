/*
 * Tests the AppSave save file by round-trip and by rejection. Each test attaches an AppSave
 * singleton, writes through the game's own Write and reads back with Read, which returns a bool. A
 * restart keeps the data folder, so a new instance can read what the old one wrote. Read returns
 * false for a file that is missing, for one whose path-plus-"2" file has been overwritten, and for
 * one cut short after its header. A failed Read leaves both the in-memory values and the file's
 * bytes as they were.
 */
using System.IO;
using Xunit;

namespace Sugoroku.Tests
{
	/// <summary>The save data (AppSave on SaveManagerBase), written encrypted with its checksum.</summary>
	public class SaveDataTests
	{
		// a save manager whose data is AppSave's header alone
		public class HeaderOnlySave : SaveManagerBase<HeaderOnlySave>
		{
			/// <summary>
			/// Only the buffer is overridden, so the base class still writes the file and this body
			/// decides its contents.
			/// </summary>
			protected override void WriteBuffer(ref BinaryWriter bw)
			{
				bw.Write(new AppSave.SaveHeader().data);
			}
		}

		/// <summary>
		/// Attaches AppSave to a new "AppSave" object and returns the singleton; after a restart
		/// this gives a different instance.
		/// </summary>
		static AppSave Attach()
		{
			SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");
			return SingletonMonoBehaviour<AppSave>.Instance;
		}

		[Fact]
		public void OptionsAndTipsSurviveARestart()
		{
			using (var world = new EngineWorld())
			{
				AppSave save = Attach();
				save.appsave.Option.BgmVolume = 0.25f;
				save.appsave.Option.SeVolume = 0.5f;
				BitFlag.Set(ref save.appsave.TipsViewFlg, (int)TipsIndexManager.eTip.gacha_00);
				save.Write();

				// Only the engine is reset; DataPath and the file written above stay in place for
				// the next instance to read.
				world.Restart();
				AppSave again = Attach();
				Assert.NotSame(save, again);
				// A new instance starts at BgmVolume 1.0, so the 0.25 seen after Read can only
				// have come from the file.
				Assert.Equal(1.0f, again.appsave.Option.BgmVolume);
				again.Read();
				Assert.Equal(0.25f, again.appsave.Option.BgmVolume);
				Assert.Equal(0.5f, again.appsave.Option.SeVolume);
				Assert.True(BitFlag.Get(again.appsave.TipsViewFlg, (int)TipsIndexManager.eTip.gacha_00));
				Assert.False(BitFlag.Get(again.appsave.TipsViewFlg, (int)TipsIndexManager.eTip.item_00));
			}
		}

		[Fact]
		public void ASaveThatFailsItsChecksumOrIsMissingIsNotRead()
		{
			using (var world = new EngineWorld())
			{
				AppSave save = Attach();
				string file = world.DataPath + AppSave.SAVE_FILE_NAME;
				// Nothing has been written to this fresh folder yet, so Read finds no file.
				Assert.False(save.Read(file));

				save.appsave.Option.BgmVolume = 0.25f;
				save.Write();
				Assert.True(save.Read(file));

				// Overwriting the file at the save path plus "2" is enough to make the next Read
				// fail.
				File.WriteAllText(file + "2", "tampered");
				save.appsave.Option.BgmVolume = 0.75f;
				Assert.False(save.Read(file));
				// The failed Read kept the value set just before it (0.75) rather than loading the
				// stored 0.25.
				Assert.Equal(0.75f, save.appsave.Option.BgmVolume);
			}
		}

		[Fact]
		public void ASaveThatCannotBeParsedIsLeftAsItWas()
		{
			using (var world = new EngineWorld())
			{
				AppSave save = Attach();
				string file = UnityEngine.Application.persistentDataPath + AppSave.SAVE_FILE_NAME;
				// a save cut short after its header, encrypted and checksummed by the game's own Write
				new UnityEngine.GameObject("HeaderOnlySave").AddComponent<HeaderOnlySave>().Write(file);
				byte[] stored = File.ReadAllBytes(file);

				Assert.False(save.Read(file));
				// The bytes match exactly, so the failed parse neither rewrote nor removed the
				// file.
				Assert.Equal(stored, File.ReadAllBytes(file));
			}
		}
	}
}
