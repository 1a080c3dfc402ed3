/*
 * Checks LoadedBlock's square test on a 4 by 4 grid filled through Put. It covers a same-colour 2
 * by 2, a mixed 2 by 2, and the same-colour one again after one of its cells is set moving.
 */
using UnityEngine;
using Xunit;

public class LoadedBlockTests
{
	static Block Put(LoadedBlock grid, int x, int y, Block.Type type)
	{
		var block = new GameObject("Block").AddComponent<Block>();
		block.blockType = type;
		grid.SetBlock(block, x, y);
		return block;
	}

	[Fact]
	public void SameColourTwoByTwoIsASquareAndAMixedOneIsNot()
	{
		var grid = new LoadedBlock(4, 4);
		Put(grid, 0, 0, Block.Type.NormalA); Put(grid, 1, 0, Block.Type.NormalA);
		Put(grid, 0, 1, Block.Type.NormalA); Put(grid, 1, 1, Block.Type.NormalA);
		Put(grid, 2, 0, Block.Type.NormalB); Put(grid, 3, 0, Block.Type.NormalA);
		Put(grid, 2, 1, Block.Type.NormalB); Put(grid, 3, 1, Block.Type.NormalB);

		Assert.True(grid.IsSquareBlock(1, 1));
		Assert.False(grid.IsSquareBlock(3, 1));

		// One cell in Move status is enough to stop the group counting as a square.
		grid[0, 1].ChangeBlockStatus(Block.Status.Move);
		Assert.False(grid.IsSquareBlock(1, 1));
	}
}
