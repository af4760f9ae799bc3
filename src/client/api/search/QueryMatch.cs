using System;

namespace com.melmedex.ingress.client.api.search
{
	/// <summary>
	/// Enum specifing search matcher options 
	/// </summary>
	public enum QueryMatch
	{
		/// <summary>
		/// ALL is first and so is the default value of 0.
		/// </summary>
		ALL,
		ANY
	}
}
