/*
 * A placeable with no behaviour of its own: its update and round hooks are empty, and Sobj is
 * narrowed to SO.Stone.
 */
using UnityEngine;

namespace Logic
{
    public class Stone : PlacabledObject
    {
        public new SO.Stone Sobj { get { return base.Sobj as SO.Stone; } protected set { base.Sobj = value; } }

        public override void MyInit()
        {
            base.MyInit();

        }
        protected override void MyUpdate()
        {
            
        }
        protected override void OnRoundIsOver(bool won)
        {
            
        }
        protected override void OnRoundStart()
        {
            
        }
    }
}
