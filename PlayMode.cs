/*
 * Names three play modes; Solo, being value zero, is the default.
 */
#pragma warning disable 109


namespace Avatar_Showdown {
	internal enum PlayMode {
		Solo,
		
		Local,
		
		Live,
	}
}
