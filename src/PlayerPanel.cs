using AlraVex;
using Jalbelio.MHResources;
using UnityEngine;

/// <summary>
/// A player's name and avatar (a pooled Avatar/Avatar under this object).
/// </summary>
public class PlayerPanel : MonoBehaviour
{
	[SerializeField] PlayerNameView playerName;
	AvatarView avatar;

	public void AttachModel(Player player)
	{
		playerName.AttachModel(player);
		if (avatar == null)
		{
			avatar = PoolManager.SpawnObject(ResourceLoader.LoadPrefab("Avatar", "Avatar")).GetComponent<AvatarView>();
			avatar.transform.SetParent(transform, false);
		}
		avatar.AttachModel(player);
	}
}
