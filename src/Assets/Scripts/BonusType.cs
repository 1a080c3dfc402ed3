/*
 * Two uint enums nested in Bonus: combo tiers and bonus kinds, each member given a fixed explicit
 * value.
 */
using System;

public class Bonus 
{ 
	public enum Combo : uint
	{
		None = 0x00000001u,
		DoubleBonus = 0x00000002u,
		TripleBonus = 0x00000003u,
		QuadrupleBonus = 0x00000004u,
	}

	public enum Type : uint
	{
		None = 0x00000000u,
		Bonus = 0x00000004u,
		SuperBonus = 0x00000006u,
		UltraBonus = 0x00000009u,
		OneColor = 0x000003E8u,
		AllClear = 0x00002710u,
	}
}
