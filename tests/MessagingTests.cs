/*
 * Checks in one test that a message added to the bus reaches the handler only after the next
 * engine step. A message added while the object is inactive is never delivered, even after the
 * object is reactivated. Destroying the object leaves the subscription counted until the following
 * step, which removes it.
 */
using System.Collections.Generic;
using Client.Messaging;
using Client.Messaging.Bus;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The game's message bus delivers in its subscriber's Update and follows OnEnable/OnDisable/OnDestroy.
    public class MessagingTests
    {
        [Fact]
        public void MessagesArriveInTheNextFrameOnlyWhileTheSubscriberIsActive()
        {
            var go = new GameObject("listener");
            var got = new List<int>();
            var subscriber = go.SubcribeToMessage<int>("score");
            subscriber.GetSubscriberItem<int>().OnMessagesReceived += (key, value) => got.Add(value);

            MessageBusManager.AddMessage("score", 1);
            Assert.Empty(got);
            Engine.Step();
            Assert.Equal(new[] { 1 }, got);

            // The value 2 is sent while the object is inactive, so only 1 and 3 end up in the
            // list.
            go.SetActive(false);
            MessageBusManager.AddMessage("score", 2);
            Engine.Step();
            go.SetActive(true);
            MessageBusManager.AddMessage("score", 3);
            Engine.Step();
            Assert.Equal(new[] { 1, 3 }, got);

            Object.Destroy(go);
            Assert.Equal(1, MessageBusManager.SubscriberCount<int>("score"));
            Engine.Step();
            Assert.Equal(0, MessageBusManager.SubscriberCount<int>("score"));
            Assert.True(go == null);
        }
    }
}
