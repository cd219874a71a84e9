/*
 * Builds ball states from an enum value through the Zenject container. Each state's constructor
 * dependencies are injected, and any constructorArgs fill extra parameters.
 */
using UnityEngine;
using Zenject;
using ModestTree;


namespace SolraVio
{
    public class BallStateFactory
    {
        readonly DiContainer container;

        public BallStateFactory(DiContainer container)
        {
            this.container = container;
        }

        public BallState Create(BallStates state, params object[] constructorArgs)
        {
            switch (state)
            {
                case BallStates.Dead:
                    return container.Instantiate<BallStateDead>(constructorArgs);
                case BallStates.Punched:
                    return container.Instantiate<BallStatePunched>(constructorArgs);
                case BallStates.Start:
                    return container.Instantiate<BallStateStart>(constructorArgs);
            }

            // An enum value with no case fails this assertion, and null is returned.
            Assert.That(false);
            return null;
        }
    }
}
