/*
 * Flies an energy drone from its spawn point up to travel height, across to a tower, and down to
 * drop height. It then flies back and lands, with each stage held in Mode. Each Update measures
 * horizontal and vertical distance to the current target, lets UpdateTargets switch the stage and
 * targets, and then moves and turns the drone. Bind must be called before Update, since the stage
 * changes call its callbacks and read the tower's height. If a wave becomes active on the way out,
 * the drone turns back without delivering. GetModelMatrix turns the resulting position and heading
 * into a render transform.
 */
using UnityEngine;

namespace Logic
{
	public class EnergyDrone
	{


		private const float DronceScale = 0.5f;
		private const float LAMBDA_ROTATION = 5f;


		private enum Mode
		{
			Hinweg_GoUp,
			Hinweg_GoHorizontal,
			Hinweg_GoDown,
			RückWeg_GoVertical,
			RückWeg_GoDown,
			Done
		}

		/// <summary>
		/// Becomes false only on delivery; it stays true after an abort.
		/// </summary>
		public bool CarriesEnergyBall { get; private set; } = true;

		private const float reiseHöhe = 8;
		private const float itemDropHöheDelta = 2;
		/// <summary>
		/// Horizontal flight starts once the drone is within this distance of the travel height, so
		/// at height 4 when climbing from 0 toward 8.
		/// </summary>
		private const float horizontaleBewegunsHöhe = 4;

		private Vector3 currentPos;
		private Vector2 spawnPos;


		private float verticalVelocity = 0;
		private float horizontalVelocity = 0;
		private float targetHeight = 0;
		private float currentRotation = 0;
		private Mode mode = Mode.Hinweg_GoUp;


		private Vector2 currentTargetPos;

		// Private References
		private readonly WaveManager waveManager;
		private readonly Tower targetTower;

		private readonly float beschleunigung;
		private const float MaximaleVerticaleGeschwindigkeit = 3f;

		private const float BEGINNE_SINKFLUG_VOR_TURM = 2f;
		private const float BEGINNE_SINKFLUG_VOR_HANGER = 2f;

		private System.Action onDone;
		private System.Action onTowerWurdeBeliefert;
		private System.Action onAbbruch;
		private SO.Tower sobjTower;
		public EnergyDrone(Vector2 spawnPos, WaveManager waveManager, Tower targetTower, float beschleunigung)
		{
			this.waveManager = waveManager;
			this.targetTower = targetTower;
			this.beschleunigung = beschleunigung;
			this.spawnPos = spawnPos;
			currentPos = Get.Vector.v2_to_v3(spawnPos);
			currentTargetPos = spawnPos;
			targetHeight = reiseHöhe;
		}

		public void Bind(System.Action onDone, System.Action onTowerBekommtEnergie, System.Action onAbbruch, SO.Tower sobjTower)
		{
			this.onDone = onDone;
			onTowerWurdeBeliefert = onTowerBekommtEnergie;
			this.onAbbruch = onAbbruch;
			this.sobjTower = sobjTower;
		}

		/// <summary>
		/// Calling Update again after the Done stage throws.
		/// </summary>
		public void Update()
		{
			if (mode == Mode.Done)
				throw new System.Exception("update darf nicht mehr aufgeruffen werden, wenn drone fertig ist");

			Vector2 vectorZumTarget = (currentTargetPos - Get.Vector.v3_to_v2(currentPos));

			float disZumHorizontalemTarget = vectorZumTarget.magnitude;

			float deltaZumVerticalemTarget = targetHeight - currentPos.y;

			UpdateTargets(disZumHorizontalemTarget, deltaZumVerticalemTarget);

			UpdateMovement(vectorZumTarget, disZumHorizontalemTarget, deltaZumVerticalemTarget);

			UpdateRotation(disZumHorizontalemTarget, vectorZumTarget);
		}

		private void UpdateRotation(float disZumHorizontalemTarget, Vector2 vectorZumTarget)
		{
			if (disZumHorizontalemTarget > 0.01f)
			{
				float newDesiredRotation = Get.Rotation.GetAngle(vectorZumTarget / disZumHorizontalemTarget);


				currentRotation = Get.Rotation.Damp(currentRotation, newDesiredRotation, LAMBDA_ROTATION);

			}
		}

		private void UpdateTargets(float disZumHorizontalemTarget, float deltaZumVerticalemTarget)
		{

			float absDeltaZumVerticalemTarget = Mathf.Abs(deltaZumVerticalemTarget);

			// An active wave aborts any outbound stage; it sends the drone back to the spawn point
			// at travel height and calls onAbbruch.
			if (waveManager.status == WaveManager.StatusTyp.Active)
			{
				if (mode == Mode.Hinweg_GoUp || mode == Mode.Hinweg_GoHorizontal || mode == Mode.Hinweg_GoDown)
				{

					mode = Mode.RückWeg_GoVertical;

					verticalVelocity = 0;
					horizontalVelocity = 0;


					currentTargetPos = spawnPos;
					targetHeight = reiseHöhe;

					//Hack, würde sich sonst in einen  switch case loop aufhängen, neue drone spawnt aber mit richtigen werten also egal
					disZumHorizontalemTarget = float.PositiveInfinity;
					// With both distances infinite, no switch condition below can be met during
					// this call.
					absDeltaZumVerticalemTarget = float.PositiveInfinity;

					onAbbruch();

				}
			}



			switch (mode)
			{
				case Mode.Hinweg_GoUp:
					// Example: at height 4.1, the delta to 8 is 3.9 ≤ 4, so the tower becomes the
					// horizontal target.
					if (absDeltaZumVerticalemTarget <= horizontaleBewegunsHöhe)
					{
						currentTargetPos = Get.Vector.v3_to_v2(targetTower.transform.position);
						mode = Mode.Hinweg_GoHorizontal;
					}
					break;
				case Mode.Hinweg_GoHorizontal:
					if (disZumHorizontalemTarget < BEGINNE_SINKFLUG_VOR_TURM)
					{
						// The descent target is the tower's building height plus 2.
						targetHeight = sobjTower.BuildingHight + itemDropHöheDelta;

						mode = Mode.Hinweg_GoDown;
					}
					break;
				case Mode.Hinweg_GoDown:
					// Delivery happens once the drone is within 0.01 of the drop height; the
					// return trip climbs and flies at the same time.
					if (absDeltaZumVerticalemTarget < 0.01f)
					{
						currentTargetPos = spawnPos;
						targetHeight = reiseHöhe;
						mode = Mode.RückWeg_GoVertical;
						CarriesEnergyBall = false;

						onTowerWurdeBeliefert();
					}
					break;
				case Mode.RückWeg_GoVertical:
					// Landing starts within 2 units of the spawn point and ends at height 0.
					if (disZumHorizontalemTarget < BEGINNE_SINKFLUG_VOR_HANGER)
					{
						targetHeight = 0;
						mode = Mode.RückWeg_GoDown;
					}
					break;
				case Mode.RückWeg_GoDown:
					if (absDeltaZumVerticalemTarget < 0.01f)
					{
						mode = Mode.Done;
                        onDone();
					}
					break;
			}
		}

		private void UpdateMovement(Vector2 vectorZumTarget, float disZumHorizontalemTarget, float deltaZumVerticalemTarget)
		{
			// 1. Vertikal zuerst
			Update1DVelocity(deltaZumVerticalemTarget, ref verticalVelocity, beschleunigung);
			// Vertical and horizontal moves happen in the same frame, each with its own velocity.
			currentPos.y += verticalVelocity * Time.deltaTime;

			// 2. horizontale
			if (disZumHorizontalemTarget >= 0.01f)
			{
				Vector2 directionDroneZumTarget = vectorZumTarget / disZumHorizontalemTarget;
				Update1DVelocity(disZumHorizontalemTarget, ref horizontalVelocity, beschleunigung);
				currentPos += Get.Vector.v2_to_v3(directionDroneZumTarget * horizontalVelocity) * Time.deltaTime;
			}
			else
			{
				// Near the target, the drone stops horizontally, which also avoids dividing by a
				// tiny distance.
				horizontalVelocity = 0;
			}
		}

		private void Update1DVelocity(float deltaZumTarget, ref float velocity, float beschleunigung)
		{
			float s = Mathf.Abs(deltaZumTarget); //restweg eindimensional
			// Braking speed: from v, decelerating at a stops after v²/(2a), so v = sqrt(2as).
			// Example: a 4, s 2 gives maxV 4. The cap shrinks as the target nears, slowing the
			// drone to zero at arrival.
			float maxV = Mathf.Sqrt(2 * beschleunigung * s); //brems geschwindigkeit/ geschwindiukeitsziel

			if (deltaZumTarget >= 0)
			{
				velocity += Time.deltaTime * beschleunigung;
				velocity = Mathf.Min(velocity, maxV);
			}
			else
			{
				velocity -= Time.deltaTime * beschleunigung;
				velocity = Mathf.Max(velocity, -maxV);
			}
		}




		public Matrix4x4 GetModelMatrix()
		{
			// Yaws the drone by 180 - currentRotation degrees about Y and scales it uniformly by
			// 0.5.
			return Matrix4x4.TRS(currentPos, Quaternion.Euler(new Vector3(0, -currentRotation + 180, 0)), Vector3.one * DronceScale);
		}
	}
}
