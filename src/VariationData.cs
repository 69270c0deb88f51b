/*
 * Plain record holding a variation's cups, index, level ID and script.
 */
using System;

public class VariationData
{
	public int Cups;

	public int Index;

	public int LevelID;

	public VariationScript Data;
}
