/*
 * Serializable LorroVel subtype whose enabled value decides whether BackButtonManager runs.
 */
using System;

[Serializable]
public class BackButtonLorroVel : LorroVel
{
}
