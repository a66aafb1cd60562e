/*
 * Turns a server suit name and a rank number into a card int. Null gives 0, and a name matching no
 * ShapeSingle member is encoded with the blank suit.
 */
using UnityEngine;

namespace CardDefine {
	public class Converter {
		public static int getCardIntFromServerdata (string shapeSingle, int cardnum) {
			if(shapeSingle==null) return 0;
			
			CardDefine.Shape shape = CardDefine.Shape.blank;
			if(ShapeSingle.spade.ToString() == shapeSingle) shape = CardDefine.Shape.spades;
			if(ShapeSingle.heart.ToString() == shapeSingle) shape = CardDefine.Shape.hearts;
			if(ShapeSingle.diamond.ToString() == shapeSingle) shape = CardDefine.Shape.diamonds;
			if(ShapeSingle.club.ToString() == shapeSingle) shape = CardDefine.Shape.clubs;
			
			return CardInt.encode (CardInt.intToValue(cardnum), shape);
		}
	}
}
