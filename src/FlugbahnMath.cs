/*
 * Projectile math on a vertical plane with a constant downward gravity magnitude.
 * BerechneSpawnSpeedVecotr finds a launch velocity of given speed that lands a given horizontal
 * distance away from a given height, checking its candidates with BerechneFlugDistance, which is
 * flight time times horizontal speed. The lead variant aims once, takes that shot's flight time,
 * and aims again at the distance shortened by how far the target moves meanwhile.
 */
using UnityEngine;
using Unity.Mathematics;

public class FlugbahnMath
{
    private readonly float gravity;

    public FlugbahnMath(float gravity)
    {
        this.gravity = gravity;
    }

    public Vector2? BerechneSpawnSpeedVecotr(float startHeight, float horizontalTrowDistance, float startSpeed, bool prioHochWurft)
    {
        double g = gravity;
        double h = startHeight;
        double speed = startSpeed;
        // Clamping keeps (h² + s²) from being zero in the divisions below when height and distance
        // are both zero.
        double s = math.max(0.0001d, horizontalTrowDistance);

        //Vxsqrt: waagerechte Geschwindigkeit zum quadrat, nachdem geprueft werden kann, ob die berechnte waagerechte Komponente nach Einsetzen den angestrebten Wurf ergibt
        Vector2? Helper(double VxSqrt)
            {
                if(VxSqrt < 0) return null;
                
                double vx = math.sqrt(VxSqrt); //waagerechte komponente (horizontal)
                double vy = math.sqrt(math.abs(speed * speed - vx * vx)); //senkrechte komponente (vertikal)
              
                // Squaring loses the sign of vy, so both the upward and the downward shot are
                // simulated and the one landing nearer to s wins.
                Vector2 v1 = new Vector2((float)vx,(float)vy);
                Vector2 v2 = new Vector2((float)vx,(float)-vy);
                double dist1 = BerechneFlugDistance(v1, h);
                double dist2 = BerechneFlugDistance(v2, h);
                return math.abs(dist1-s) < math.abs(dist2-s) ? v1 : v2;
            }
            
        double u = speed * speed;
        double v = h * h;
        double wg = g * g;
        double x = s * s;
        double y = x * x;

        double fw = ((- u - h * g) * x * 4f);
        
        double k = fw*fw 
                   - ((v + x) * 16f 
                         * y  
                         * wg);

        if (k < 0f) //dann gibt es keine Loesung
        {
            return null;
        }
        
        k = math.sqrt(k);
        
        // Both values are roots z of 4(h² + s²)z² − 4(u + gh)s²z + g²s⁴ = 0 with z = vx². Example:
        // h 0, g 10, speed 10, s 10 give k 0 and the double root 50, so vx = vy ≈ 7.07, the 45°
        // throw with range 10.
        double VxSqrt1 = (((u + h * g) * x * 4f + k)  / ((v +x) * 8f));
        double VxSqrt2 = (((u + h * g) * x * 4f - k) / ((v +x) * 8f));
        
        Vector2? ret1 = Helper(VxSqrt1);
        Vector2? ret2 = Helper(VxSqrt2);
        
        if (ret1.HasValue && ret2.HasValue)
        {
            // The root with the smaller horizontal speed is the steeper, higher lob.
            if (prioHochWurft)
            {
                return ret1.Value.x < ret2.Value.x ? ret1 : ret2;
            }
            else
            {
                return ret1.Value.x > ret2.Value.x ? ret1 : ret2;
            }
        }
        else if (ret1.HasValue)
        {
            return ret1;
        }
        else if (ret2.HasValue)
        {
            return ret2;
        }

        return null;
    }

    public double BerechneFlugDauer(Vector2 startSpeedVector, double startHeight)
    {
        double g = gravity;
        double h = startHeight;
        double k = startSpeedVector.y / g;
        // Positive root of h + vy·t − g·t²/2 = 0; e.g. vy 0, h 5, g 10 give t = 1.
        return k + math.sqrt(k * k + (2d * h) / g);
    }

    public double BerechneFlugDistance(Vector2 startSpeedVector, double startHeight)
    {
        return BerechneFlugDauer(startSpeedVector, startHeight) * startSpeedVector.x;
    }

    public double BerechneStartSpeed(float startHeight, float horizontalTrowDistance)
    {
        double g = gravity;
        return math.sqrt(horizontalTrowDistance * g);
    }

    public Vector2? BerechneSpawnSpeedVecotrMitGegnerBewegungVorausschauend(float startHeight, float horizontalTrowDistance, float startSpeed, bool prioHochWurft, float gegnerSpeed)
    {
        Vector2? tempSpeed1 = BerechneSpawnSpeedVecotr(startHeight, horizontalTrowDistance, startSpeed, prioHochWurft);
        if (tempSpeed1.HasValue)
        {
            float fd = (float)BerechneFlugDauer(tempSpeed1.Value, startHeight);
            // A positive gegnerSpeed shortens the distance, e.g. 10 with flight time 1.4 and speed
            // 2 gives 7.2; the new shot's own flight time is not rechecked.
            float gd = gegnerSpeed * fd;
            float w = horizontalTrowDistance - gd;
            w = Mathf.Max(0f, w);
            return BerechneSpawnSpeedVecotr(startHeight, w, startSpeed, prioHochWurft);
        }

        return null;
    }
}
