/*
 * Lists seventeen animation kinds, values 0 to 16 in declared order, from Shocked to Bed.
 */
#pragma warning disable 109


namespace Avatar_Showdown {
	public enum AnimationType {
		Shocked,
		
		Angry,
		
		Confused,
		
		Sad,
		
		Yawn,
		
		Crying,
		
		Celebrate,
		
		Laugh,
		
		Idle4,
		
		Punch,
		
		Faint,
		
		Test,
		
		Kick,
		
		Stance,
		
		Chair,
		
		Massage,
		
		Bed,
	}
}
