using UnityEngine;

/// <summary>
/// Something that is put into a slot, with the labels it is known by.
/// </summary>
public class Insertable : MonoBehaviour
{
    public string[] labels;
}
