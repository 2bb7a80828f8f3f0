/*
 * Carries the cross-promo type, the placement zone and whether the request came from a flow;
 * ToString writes "null" for a missing type or zone.
 */
using System;
using static Jalbelio.Events.XPromoChannel;

namespace CrossPromo
{
	public class XPromoArgs : Jalbelio.Base.MHModel 
	{
		public MHxPromo.Type type;
		public MHxPromo.PlacementZone placementZone;
		public bool fromFlow;

		public override string ToString ()
		{
			return string.Format ("[XPromoArgs] {0} {1} from {2} ", (type == null)?"null":type.ToString (), (placementZone == null)?"null":placementZone.ToString(), fromFlow.ToString ());	
		}
	}
}
