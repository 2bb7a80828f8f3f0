/*
 * A serializable LorroVel subclass with no members of its own. RateUsNode fetches it and reads its
 * enabled flag.
 */
using System;
using Jalbelio;
using Jalbelio.Navigation;
using UnityEngine;

[Serializable]
public class RateUsScreenLorroVel : LorroVel
{

   
}
