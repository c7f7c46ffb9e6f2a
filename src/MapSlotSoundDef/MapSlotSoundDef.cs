namespace MapSlotSoundDef
{
	/// <summary>
	/// スロットの BGM (SoundDefine.BGM の番号)
	/// </summary>
	public enum BGM : short
	{
		MapSlotHitMusicBGM_B50 = (short)SoundDefine.BGM.TresureSlotHit,        //	当たり演出
		MapSlotNgMusicBGM_B51 = (short)SoundDefine.BGM.TresureSlotBlank,       //	ブランク演出
	}
}
