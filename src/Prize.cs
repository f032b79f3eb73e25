/*
 * Holds a prize kind and turns a kind into display text. Compliment picks a random entry from the
 * Parse config list complements. Other kinds show their enum name with underscores replaced by
 * spaces, so Double_Coins becomes "Double Coins".
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Parse;

public class Prize {
	public enum Kind {Double_Coins, Double_Master_Points, Triple_Coins, Compliment};
	
	public Kind type = Kind.Compliment;
	
	public static string Message(Kind kind) {
		if (kind == Kind.Compliment) {
			var complements = ParseConfig.CurrentConfig.Get<IList<string>>("complements").ToArray();
			return "Complement:\n" + complements[Random.Range(0, complements.Length)];
		}
		return kind.ToString().Replace("_", " ");
	}
}
