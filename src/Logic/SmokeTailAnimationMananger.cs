/*
 * Attaches pooled trail-renderer objects to moving transforms and gives them back after their
 * trail has faded. Spawn takes an object from the pool and wraps it in a Tail that follows its
 * target on every Update. DeleteDelayed drops the target and starts a delay as long as the trail's
 * lifetime. When the delay fires, DeleteInstant returns the object to the pool and removes the
 * Tail from the shared list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Logic
{
    public class SmokeTailAnimationMananger
    {
        readonly Pool pool_Tail;
        List<Tail> allTails = new List<Tail>();

        


        public SmokeTailAnimationMananger( Pool pool_Tail)
        {
          

            this.pool_Tail = pool_Tail;

        }
        public Tail Spawn(Transform target)
        {
            if (target == null)
            {
                // A null target is rejected at once.
                throw new Exception("darf nicht null sein");
            }
            var t = new Tail(target, pool_Tail, allTails);
            allTails.Add(t);
            return t;
        }


        public void Update()
        {

            // The loop runs backwards because a Tail can remove itself at index i during its own
            // Update; earlier indices stay valid, so none are skipped.
            for (int i = allTails.Count-1; i >=0 ; i--)
            {
                var current = allTails[i];

                current.Update(i);
            }
        }

        public class Tail
        {
            Transform trans;
            Transform target;
            readonly Pool pool_Tail;
            readonly List<Tail> allTails;
            /// <summary>
            /// The delay only advances inside Update, so a fading tail is released only while the
            /// manager's Update keeps running.
            /// </summary>
            Get.Time.DelayFunction delayFunction;
            TrailRenderer trailRenderer;

            /// <summary>
            /// speichert den index dieses objectes im allTails array
            /// </summary>
            int tempIdxOfallTails;

            public Tail(Transform target, Pool pool_Tail, List<Tail> allTails)
            {
                this.target = target;
                this.pool_Tail = pool_Tail;
                this.allTails = allTails;
                trans = pool_Tail.GetObj().transform;
                delayFunction = new Get.Time.DelayFunction(DeleteInstant);
                trailRenderer = trans.gameObject.GetComponent<TrailRenderer>();
                // The object is moved onto the target before Clear, so the trail does not draw a
                // streak from wherever the pooled object was before.
                UpdatePosition();
                trailRenderer.Clear();
            }

            public void DeleteDelayed()
            {
                // Waiting the trail's own lifetime lets the visible smoke fade out before the
                // object is returned.
                delayFunction.Invoke(trailRenderer.time);
                trailRenderer = null;

                // Without a target UpdatePosition stops moving the object, so the trail fades in
                // place.
                this.target = null;
            }

            private void DeleteInstant()
            {
                // The index used for removal is the one Update stored just before ticking the
                // delay, which is this Tail's position during the backward loop.
                delayFunction.Stop();
                pool_Tail.GiveBackObj(trans);
                trans = null;

                // lösche sich selbst aus der KLasse
                allTails.RemoveAt(tempIdxOfallTails);



            }
            void UpdatePosition()
            {
                if (target != null)
                {
                    trans.position = target.position;
                }
            }
            public void Update(int tempIdxOfallTails)
            {
                // The index is stored before the delay is ticked, because that tick may call
                // DeleteInstant, which removes by this index.
                this.tempIdxOfallTails = tempIdxOfallTails;
                UpdatePosition();
                delayFunction.Update();
            }
        }




    }
}
