/*
 * Names the expression kinds; NUM_TYPES comes last and equals the count of the thirteen before it.
 */
using System;

#pragma warning disable 109


namespace Avatar_Showdown {
	public enum ExpressionType {
		Normal,
		
		f1,
		
		f2,
		
		f3,
		
		Dead,
		
		Ready,
		
		Angry,
		
		Sad,
		
		Dazed,
		
		Tired,
		
		Random,
		
		Happy,
		
		Xzibit,
		
		NUM_TYPES,
	}
}
