using UnityEngine;

/// <summary>
/// Draws the player's sprites above the opponents' while racing.
/// </summary>
public class SpriteOrdering : MonoBehaviour
{
	public SpriteRenderer[] sprites;

	/// <summary>
	/// Added to the player's sorting orders.
	/// </summary>
	public int player_order = 100;

	private int[] orders;

	void Awake()
	{
		orders = new int[sprites.Length];
		for (int i = 0; i < sprites.Length; i++)
		{
			orders[i] = sprites[i].sortingOrder;
		}
	}

	/// <summary>
	/// Reset restores the orders the sprites had.
	/// </summary>
	public void ChangeOrder(bool opponent, bool reset = false)
	{
		for (int i = 0; i < sprites.Length; i++)
		{
			sprites[i].sortingOrder = orders[i] + (opponent || reset ? 0 : player_order);
		}
	}
}
