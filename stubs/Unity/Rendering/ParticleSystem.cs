// Stand-in for Unity's UnityEngine.ParticleSystem, written for this project: not Unity's code.
namespace UnityEngine
{
    // Keeps its settings and counts what it is asked to emit; simulates no particles.
    public class ParticleSystem : Component
    {
        private bool emissionEnabled = true;
        private Vector3 shapePosition;
        private Vector3 shapeRotation;

        public bool isPlaying { get; private set; }

        // Stand-in only: the total number of particles asked for with Emit.
        public int EmitCount { get; private set; }

        public void Emit(int count) { EmitCount += count; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);

        // Module structs write straight through to their system, as in Unity.
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled
            {
                get => system.emissionEnabled;
                set => system.emissionEnabled = value;
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system) { this.system = system; }

            public Vector3 position
            {
                get => system.shapePosition;
                set => system.shapePosition = value;
            }

            public Vector3 rotation
            {
                get => system.shapeRotation;
                set => system.shapeRotation = value;
            }
        }
    }
}
