/*
 * Water current whose behaviour is all inherited from WaterForceGo.
 */
using UnityEngine;

public class WaterForceStatic : WaterForceGo {
	
}
