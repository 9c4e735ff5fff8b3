// Stand-in for the maker's framework tween shortcuts on GameObject (PriveLio); not the maker's code.
using Holoville.HOTween;
using UnityEngine;

namespace PriveLio
{
	public static class GameObjectTweenExtensions
	{
		// Turns the object about z by angle degrees (relative to where it is) over duration.
		public static Tweener Rotate( this GameObject go, float angle, float duration )
		{
			return HOTween.To( new ZTurn( go.transform ), duration, new TweenParms().Prop( "angle", angle ) );
		}

		// Spins the object rounds full turns about z over duration, clockwise on screen or not.
		public static Tweener Round( this GameObject go, float rounds, float duration, bool clockwise )
		{
			float angle = 360f * rounds * ( clockwise ? -1f : 1f );
			return HOTween.To( new ZTurn( go.transform ), duration, new TweenParms().Prop( "angle", angle ).Ease( EaseType.Linear ) );
		}

		// What the tween moves: the angle turned so far. The transform's localRotation is the
		// rotation it had when the tween first moved, turned by that angle, so turns add up on the
		// rotation the object has when the tween plays (a sequence of -10, 20, -20, 10 comes back
		// to where it began), a loop starts again from the same rotation, and a full turn really
		// spins, which a tween between two equal rotations cannot.
		sealed class ZTurn
		{
			readonly Transform transform;
			float turned;
			bool started;
			Quaternion from;

			public ZTurn( Transform transform )
			{
				this.transform = transform;
			}

			public float angle
			{
				get { return turned; }
				set
				{
					turned = value;
					if( transform == null )
						return;

					if( !started )
					{
						from = transform.localRotation;
						started = true;
					}
					transform.localRotation = from * Quaternion.Euler( 0f, 0f, turned );
				}
			}
		}
	}
}
