using AlraVex;
using UnityEngine;

namespace Jalbelio.VersusSolitaire
{
	/// <summary>
	/// A card's art with, for the value shown above the face, its value image.
	/// </summary>
	public class VersusCardViewAttributes : CardViewAttributes
	{
		public Sprite GetValueSprite(CardValue value)
		{
			return Resources.Load<Sprite>(spritesFolder + "/Value_" + value);
		}
	}
}
