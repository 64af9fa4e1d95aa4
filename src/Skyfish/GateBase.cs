using peldador.Skyfish.Objects;
using UnityEngine;

namespace peldador.Skyfish
{
	/// <summary>
	/// The stone base of a gate: it shows the icon of what opens the gate (a button, a timed lever,
	/// the enemies to kill, a coloured lever or an energy turret) and, for coloured gates, the
	/// gate's colour.
	/// </summary>
	public class GateBase : MonoBehaviour
	{
		#region SerializedFields
		[SerializeField]
		private SpriteRenderer _iconRenderer;
		[SerializeField]
		private SpriteRenderer _baseRenderer;
		[SerializeField]
		private Sprite _buttonIcon;
		[SerializeField]
		private Sprite _timedLeverIcon;
		[SerializeField]
		private Sprite _enemyKillIcon;
		[SerializeField]
		private Sprite _coloredLeverIcon;
		[SerializeField]
		private Sprite _energyTurretIcon;
		[SerializeField]
		private Sprite _redBaseSprite;
		[SerializeField]
		private Sprite _yellowBaseSprite;
		#endregion

		#region Methods
		/// <summary>
		/// A gate with no opening mode (nothing to clear) shows no icon.
		/// </summary>
		public void ConfigGateOpeningMode(Gate.eGateOpeningMode openingMode)
		{
			Sprite icon = null;
			switch (openingMode)
			{
				case Gate.eGateOpeningMode.Button:
					icon = this._buttonIcon;
					break;
				case Gate.eGateOpeningMode.TimedLever:
					icon = this._timedLeverIcon;
					break;
				case Gate.eGateOpeningMode.EnemyKill:
					icon = this._enemyKillIcon;
					break;
				case Gate.eGateOpeningMode.ColoredLever:
					icon = this._coloredLeverIcon;
					break;
				case Gate.eGateOpeningMode.EnergyTurretDestruction:
					icon = this._energyTurretIcon;
					break;
			}

			this._iconRenderer.sprite = icon;
			this._iconRenderer.enabled = (null != icon);
		}

		public void SetGateColor(RedYellowSwitch.eColoredGateColors color)
		{
			this._baseRenderer.sprite = (color == RedYellowSwitch.eColoredGateColors.Red) ? this._redBaseSprite : this._yellowBaseSprite;
		}
		#endregion
	}
}
