/*
 * Shows the smelter tower's reload progress and its beam effect. Init caches the reload material,
 * both particle emission modules, the camera and a shader property id, so it must run before the
 * other methods. UpdateReloadTimer passes a progress value to that material. Shoot turns on the
 * beam, both end points and both particle effects, then stretches the beam from the particle
 * parent to the enemy's edge and turns it towards the camera. Deactivate hides all of them again.
 */
namespace Logic.Towers
{
    using UnityEngine;


    public class SmelterAnimation : MonoBehaviour
    {
        [SerializeField] private MeshRenderer meshRendererIcosphere;
        [SerializeField] private Transform transParentParti;
        [SerializeField] private Transform transBeam;
        [SerializeField] private Transform transBeamParent;
        [SerializeField] private Transform transPoint1;
        [SerializeField] private Transform transPoint2;
        [SerializeField] private float beamSize = 0.4f;
        [SerializeField] private ParticleSystem parti_Suck;
        [SerializeField] private ParticleSystem parti_Sparks;

        [SerializeField] private int relaodMateriaIdx = 0;
        private Material relaodMateria;

        private ParticleSystem.EmissionModule emissionModule_Suck;
        private ParticleSystem.EmissionModule emissionModule_Sparks;


        private int reloadShader_PropertyIdx_proHeight;

        private Camera cam;

        public void Init(Camera cam)
        {
            this.cam = cam;


            relaodMateria = meshRendererIcosphere.materials[relaodMateriaIdx];

            // EmissionModule is a struct that still points back to its particle system, so these
            // stored copies can switch emission on and off later in Shoot and Deactivate.
            emissionModule_Suck = parti_Suck.emission;
            emissionModule_Sparks = parti_Sparks.emission;

            transBeam.localScale = Vector3.one;

            // The id is looked up once here so that UpdateReloadTimer does not pass the property
            // name as a string on every call.
            reloadShader_PropertyIdx_proHeight = Shader.PropertyToID("_proHeight");
        }


        public void UpdateReloadTimer(float pro)
        {
            relaodMateria.SetFloat(reloadShader_PropertyIdx_proHeight, pro);
        }

        public void Shoot(ref EnemyManager.EnemyStruct enemy)
        {
            Vector2 enemyPos2D = enemy.position;
            Vector3 enemyPos3D = new Vector3(enemyPos2D.x, 0.4f,enemyPos2D.y);

            transBeamParent.gameObject.SetActive(true);
            transPoint1.gameObject.SetActive(true);
            transPoint2.gameObject.SetActive(true);

            emissionModule_Suck.enabled = true;
            emissionModule_Sparks.enabled = true;




            // The beam ends on the enemy's surface, not at its centre. Example: parent at (1, 0.4,
            // 0), enemy at (5, 0.4, 0), radius 0.5 gives dir (1,0,0), len 4 - 0.5 = 3.5 and endPos
            // (4.5, 0.4, 0).
            Vector3 dir = enemyPos3D - transParentParti.position;
            float len = dir.magnitude;
            dir /= len;
            len -= enemy.radius;
            Vector3 endPos = enemyPos3D - dir * enemy.radius;

            // Only the local z scale carries the length; x is the configured beam width.
            transBeam.localScale = new Vector3(beamSize, 1, len);
            transPoint2.transform.position = endPos;


            parti_Sparks.transform.position = endPos;


            transPoint1.LookAt(cam.transform);
            transPoint2.LookAt(cam.transform);

            // The parent's forward axis now points at endPos, so the beam's local z follows the
            // shot direction.
            transBeamParent.LookAt(endPos);

            // Rolls the beam around its own axis so that its face turns towards the camera. The
            // direction to the camera is taken into the parent's local space, and its angle in the
            // local xy plane is applied as a negative z rotation. Example: a local direction of
            // (1, 1, z) gives 45°, so the beam is rolled to -45°.
            Vector3 toCam = cam.transform.position - endPos;
            Vector3 toCamLocal = transBeamParent.InverseTransformDirection(toCam);

            float w = Mathf.Atan2(toCamLocal.x, toCamLocal.y);

            transBeam.localEulerAngles = new Vector3(0, 0, -w * Mathf.Rad2Deg);
        }

        public void Deactivate()
        {
            transBeamParent.gameObject.SetActive(false);
            transPoint1.gameObject.SetActive(false);
            transPoint2.gameObject.SetActive(false);

            emissionModule_Suck.enabled = false;
            emissionModule_Sparks.enabled = false;
        }

    }
}
