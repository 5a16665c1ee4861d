/*
 * Empty internal class with only a parameterless constructor and no state.
 */
using UnityEngine;

internal class BugsnagPlaceholder
{
	public BugsnagPlaceholder()
	{
	}
}
