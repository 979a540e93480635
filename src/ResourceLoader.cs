/*
 * Loads a customization texture from a Resources path built from the game name, the gear type
 * folder and a file number. The file number is index + 1. For example, BALLS with index 0 gives
 * "Resources_X/Customization/Pelotas/Hexagonal/1" for game "X". Resources.Load returns null when
 * no such asset exists.
 */
using UnityEngine;

public static class ResourceLoader {

	public static Texture GetGearTexture (string game, CustomizationManager.GearType type, int index){
		string route = "Resources_"+game+"/Customization/";

		switch (type) {
		case CustomizationManager.GearType.SHIRT:
			route = route + "Shirts/";
			break;
		case CustomizationManager.GearType.PANTS:
			route = route + "Pants/";
			break;
		case CustomizationManager.GearType.BOOTS:
			route = route + "Botas/";
			break;
		case CustomizationManager.GearType.BALLS:
			route = route + "Pelotas/";
			// Ball index 1 and indexes 11 and above come from the Esferoidal folder. All other
			// ball indexes come from Hexagonal.
			if(index == 1 || index >= 11){
				route = route + "Esferoidal/";
			}else{
				route = route + "Hexagonal/";
			}
			break;
		case CustomizationManager.GearType.TRAILS:
			route = route + "Trails/";
			break;
		case CustomizationManager.GearType.SOCKS:
			route = route + "Socks/";
			break;
		// An unlisted type adds no folder, so the number is appended directly after
		// "Customization/".
		default:
			break;
		}

        route = route + (index+1).ToString();
		return Resources.Load<Texture>(route);
	}
}
