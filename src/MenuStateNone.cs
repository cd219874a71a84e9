/*
 * Menu state that does nothing on Start and holds only its MenuHandler.
 */
using UnityEngine;

namespace SolraVio
{
	public class MenuStateNone : MenuState
	{
		public MenuStateNone(MenuHandler menuHandler) : base(menuHandler)
		{
		}

		public override void Start()
		{
		}
	}
}
