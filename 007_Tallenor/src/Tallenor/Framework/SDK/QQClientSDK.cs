/*
 * Collects notifications from a host and passes each one to every add-in handler subscribed to it.
 * For every kind of notification there are three parts: a private multicast-delegate field, a
 * public event whose add and remove accessors update that field with a lock-free compare-and-swap
 * loop, and a public On method that invokes whatever list the field holds. The fields are the only
 * shared state. Accessors write them from any thread, and On methods read them and run the
 * handlers synchronously on the caller's thread. A handler receives only notifications raised
 * after its add accessor has returned, because nothing is queued or replayed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// Has no constructor logic and no state beyond the delegate fields below. A fresh instance
    /// therefore starts with every field null, and every On method does nothing until something
    /// subscribes. The host and the add-ins must hold the same instance for a raised notification
    /// to reach the subscribers.
    /// </summary>
    public class QQClientSDK
    {
        /// <summary>
        /// Each field holds the current invocation list of one event, or null when that event has
        /// no subscribers. Only the event's own add and remove accessors assign it, and they always
        /// swap in a whole new delegate. Only the matching On method reads it for invocation. While
        /// subscribed, a handler keeps its target object reachable for as long as this instance is
        /// reachable.
        /// </summary>
        private EventHandler<LoginSuccessedQQEventArgs> loginSuccessed;
        private EventHandler<ReceiveNormalIMQQEventArgs> receiveNormalIM;
        private EventHandler<ReceiveTempIMQQEventArgs> receiveTempIM;
        private EventHandler<ReceiveVibrationQQEventArgs> receiveVibration;
        private EventHandler<ReceiveSubjectIMQQEventArgs> receiveSubjectIM;
        private EventHandler<ReceiveClusterIMQQEventArgs> receiveClusterIM;
        private EventHandler<ReceiveShuoShuoArgs> receiveShuoShuo;
        private EventHandler<LostConnectionQQEventArgs> lostConnection;
        private EventHandler<SignatureChangedQQEventArgs> signatureChanged;
        private EventHandler<StatusChangedQQEventArgs> statusChanged;
        private EventHandler<AddedToClusterInviteQQEventArgs> addedToClusterInvite;
        /// <summary>
        /// Kept apart from addedToClusterInvite. Subscribing to one of the two cluster-join events
        /// never delivers the other's notifications, because each On method reads only its own
        /// field.
        /// </summary>
        private EventHandler<AddedToClusterQQEventArgs> addedToCluster;
        private EventHandler<RejectJoinClusterQQEventArgs> rejectJoinCluster;
        private EventHandler<AddToClusterNeedAuthQQEventArgs> addToClusterNeedAuth;
        private EventHandler<MemberExitClusterQQEventArgs> memberExitCluster;
        private EventHandler<ClusterEventArgs> clusterEvent;
        private EventHandler<AddMeFriendQQEventArgs> addMeFriend;
        private EventHandler<AddMeFriendNeedAuthQQEventArgs> addMeFriendNeedAuth;
        private EventHandler<CardChangedQQEventArgs> cardChanged;
        private EventHandler<ClusterAdminChangedQQEventArgs> clusterAdminChanged;
        /// <summary>
        /// Every field here is independent. Heavy subscribe traffic on this one never makes another
        /// event's accessor retry, because each compare-and-swap targets only its own field.
        /// </summary>
        private EventHandler<KeepAliveQQEventArgs> keepAlive;
        private EventHandler<QQLevelQQEventArgs> qqLevel;
        private EventHandler<LicenceQQEventArgs> licence;
        private EventHandler<LoginStatusChangedQQEventArgs> loginStatusChanged;
        private EventHandler<ClusterNoticeChangedEventArgs> clusterNoticeChanged;
        private EventHandler<VerifyImageQQEventArgs> verifyImage;
        private EventHandler<SilencedQQEventArgs> silencedQQEvent;
        /// <summary>
        /// Backing field of QQPayEvent. The method that raises it is named OnQQPay, without the
        /// Event suffix that the field and the event carry.
        /// </summary>
        private EventHandler<QQPayEventArgs> qqPayEvent;
        private EventHandler<SignQQEventArgs> signQQEvent;
        private EventHandler<RecallEventArgs> recallQQEvent;
        private EventHandler<OutputReplaceEventArgs> outputReplace;

        /// <summary>
        /// Subscribing stores the handler in loginSuccessed, and OnLoginSuccessed later calls it.
        /// The add and remove bodies below replace the field atomically instead of taking a lock.
        /// Add-ins may therefore subscribe or unsubscribe from any thread, including while the host
        /// is raising this event.
        /// </summary>
        public event EventHandler<LoginSuccessedQQEventArgs> LoginSuccessed
        {
            // NoInlining makes the JIT keep this accessor as a separate call rather than copying
            // its body into callers, so it always shows up as its own frame in stack traces and
            // profiles.
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Reads the field once, before the loop. Later passes reuse the value that
                // CompareExchange returns, so the field is not read again outside the atomic
                // operation.
                EventHandler<LoginSuccessedQQEventArgs> eventHandler = this.loginSuccessed;
                // Holds the snapshot the new list is built from. The loop uses it to tell whether
                // the field still held that list when the write was attempted.
                EventHandler<LoginSuccessedQQEventArgs> eventHandler2;
                do
                {
                    // Each pass starts from the latest observed list. On the first pass this is
                    // the value read above; after a lost race it is whatever another thread had
                    // just stored.
                    eventHandler2 = eventHandler;
                    // Delegates are immutable, so Combine builds a new list with value appended
                    // and leaves the snapshot untouched. A raise that already read the old list
                    // keeps running it unchanged. Combine(null, value) returns value itself, so
                    // the first subscriber becomes the whole list. The cast is needed because
                    // Combine returns the base Delegate type.
                    EventHandler<LoginSuccessedQQEventArgs> value2 = (EventHandler<LoginSuccessedQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    // CompareExchange stores value2 only if the field still refers to the
                    // snapshot, and it always returns what the field held just before. Example:
                    // this thread snapshots null, then another thread stores handler B first. The
                    // exchange fails and returns B, so the loop runs again with B as the snapshot
                    // and stores B followed by this handler.
                    eventHandler = Interlocked.CompareExchange<EventHandler<LoginSuccessedQQEventArgs>>(ref this.loginSuccessed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Unsubscribing mirrors the add loop, with Delegate.Remove in place of Combine. It
            // also carries NoInlining, so it stays a distinct call.
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Takes the same single snapshot as the add accessor. The loop repeats until the
                // removal has been applied to a field that no other thread changed in between.
                EventHandler<LoginSuccessedQQEventArgs> eventHandler = this.loginSuccessed;
                EventHandler<LoginSuccessedQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // Remove drops the last occurrence of value from the list and returns a new
                    // delegate. Example: with handlers A, B, A subscribed in that order, removing
                    // A leaves A, B. Removing a handler that is not subscribed returns the
                    // snapshot unchanged. Removing the only remaining handler returns null, after
                    // which OnLoginSuccessed does nothing.
                    EventHandler<LoginSuccessedQQEventArgs> value2 = (EventHandler<LoginSuccessedQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    // If another thread changed the field in the meantime, the returned value
                    // differs from eventHandler2 and the removal is recomputed against it. A
                    // concurrent subscription is therefore never lost by writing back a stale
                    // list.
                    eventHandler = Interlocked.CompareExchange<EventHandler<LoginSuccessedQQEventArgs>>(ref this.loginSuccessed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Handlers added here are called by OnReceiveNormalIM in the order they were added. Adding
        /// the same handler twice makes it run twice per notification, and it takes two removals to
        /// detach it fully.
        /// </summary>
        public event EventHandler<ReceiveNormalIMQQEventArgs> ReceiveNormalIM
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<ReceiveNormalIMQQEventArgs> eventHandler = this.receiveNormalIM;
                EventHandler<ReceiveNormalIMQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // Combine(existing, null) returns existing, so subscribing a null handler
                    // leaves the list as it was. The exchange then writes back the same reference
                    // and the loop ends after one pass.
                    EventHandler<ReceiveNormalIMQQEventArgs> value2 = (EventHandler<ReceiveNormalIMQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ReceiveNormalIMQQEventArgs>>(ref this.receiveNormalIM, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ReceiveNormalIMQQEventArgs> eventHandler = this.receiveNormalIM;
                EventHandler<ReceiveNormalIMQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // Delegate equality compares the target object and the method. A newly created
                    // delegate for the same instance method on the same object therefore removes
                    // the handler added earlier.
                    EventHandler<ReceiveNormalIMQQEventArgs> value2 = (EventHandler<ReceiveNormalIMQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ReceiveNormalIMQQEventArgs>>(ref this.receiveNormalIM, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnReceiveTempIM. The field is replaced rather than edited, so a handler that
        /// unsubscribes itself from inside its own call still finishes the current notification,
        /// and the handlers after it in that same raise still run.
        /// </summary>
        public event EventHandler<ReceiveTempIMQQEventArgs> ReceiveTempIM
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<ReceiveTempIMQQEventArgs> eventHandler = this.receiveTempIM;
                EventHandler<ReceiveTempIMQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ReceiveTempIMQQEventArgs> value2 = (EventHandler<ReceiveTempIMQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    // The loop ends once the value returned equals the snapshot, as it does after
                    // a successful exchange. Under contention a thread may go through the loop
                    // several times, but it never blocks.
                    eventHandler = Interlocked.CompareExchange<EventHandler<ReceiveTempIMQQEventArgs>>(ref this.receiveTempIM, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ReceiveTempIMQQEventArgs> eventHandler = this.receiveTempIM;
                EventHandler<ReceiveTempIMQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ReceiveTempIMQQEventArgs> value2 = (EventHandler<ReceiveTempIMQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ReceiveTempIMQQEventArgs>>(ref this.receiveTempIM, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnReceiveVibration. Subscriptions made while that method is already running take
        /// effect from the next notification on.
        /// </summary>
        public event EventHandler<ReceiveVibrationQQEventArgs> ReceiveVibration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<ReceiveVibrationQQEventArgs> eventHandler = this.receiveVibration;
                EventHandler<ReceiveVibrationQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // If value is itself a multicast delegate, Combine appends all of its entries
                    // in order. One call can therefore subscribe several handlers at once.
                    EventHandler<ReceiveVibrationQQEventArgs> value2 = (EventHandler<ReceiveVibrationQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ReceiveVibrationQQEventArgs>>(ref this.receiveVibration, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ReceiveVibrationQQEventArgs> eventHandler = this.receiveVibration;
                EventHandler<ReceiveVibrationQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // Removing a multicast value succeeds only when its whole invocation list
                    // appears as a contiguous run in the current list. Otherwise the list comes
                    // back unchanged.
                    EventHandler<ReceiveVibrationQQEventArgs> value2 = (EventHandler<ReceiveVibrationQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ReceiveVibrationQQEventArgs>>(ref this.receiveVibration, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnReceiveSubjectIM. Like every event here it has no subscribers until an add-in
        /// attaches one, so raising it earlier has no effect.
        /// </summary>
        public event EventHandler<ReceiveSubjectIMQQEventArgs> ReceiveSubjectIM
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<ReceiveSubjectIMQQEventArgs> eventHandler = this.receiveSubjectIM;
                EventHandler<ReceiveSubjectIMQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ReceiveSubjectIMQQEventArgs> value2 = (EventHandler<ReceiveSubjectIMQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    // The generic CompareExchange works here because delegate types are reference
                    // types. The comparison it makes against the snapshot is by reference, not by
                    // delegate equality.
                    eventHandler = Interlocked.CompareExchange<EventHandler<ReceiveSubjectIMQQEventArgs>>(ref this.receiveSubjectIM, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ReceiveSubjectIMQQEventArgs> eventHandler = this.receiveSubjectIM;
                EventHandler<ReceiveSubjectIMQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ReceiveSubjectIMQQEventArgs> value2 = (EventHandler<ReceiveSubjectIMQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ReceiveSubjectIMQQEventArgs>>(ref this.receiveSubjectIM, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnReceiveClusterIM. Its field is separate from receiveNormalIM and receiveTempIM,
        /// so group messages reach only the handlers attached here.
        /// </summary>
        public event EventHandler<ReceiveClusterIMQQEventArgs> ReceiveClusterIM
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<ReceiveClusterIMQQEventArgs> eventHandler = this.receiveClusterIM;
                EventHandler<ReceiveClusterIMQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ReceiveClusterIMQQEventArgs> value2 = (EventHandler<ReceiveClusterIMQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    // A failed exchange leaves the field as the other thread set it. Nothing this
                    // pass wrote is kept, and the value2 it built is discarded.
                    eventHandler = Interlocked.CompareExchange<EventHandler<ReceiveClusterIMQQEventArgs>>(ref this.receiveClusterIM, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ReceiveClusterIMQQEventArgs> eventHandler = this.receiveClusterIM;
                EventHandler<ReceiveClusterIMQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // Removing from a null field returns null. Unsubscribing when nobody is
                    // subscribed therefore writes null back and leaves the event empty.
                    EventHandler<ReceiveClusterIMQQEventArgs> value2 = (EventHandler<ReceiveClusterIMQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ReceiveClusterIMQQEventArgs>>(ref this.receiveClusterIM, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnReceiveShuoShuo, the last raise method in the class. Its argument type is
        /// ReceiveShuoShuoArgs rather than following the QQEventArgs naming that most events use.
        /// </summary>
        public event EventHandler<ReceiveShuoShuoArgs> ReceiveShuoShuo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<ReceiveShuoShuoArgs> eventHandler = this.receiveShuoShuo;
                EventHandler<ReceiveShuoShuoArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // value2 is local to this pass, and no other thread can see it until the
                    // exchange succeeds.
                    EventHandler<ReceiveShuoShuoArgs> value2 = (EventHandler<ReceiveShuoShuoArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ReceiveShuoShuoArgs>>(ref this.receiveShuoShuo, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ReceiveShuoShuoArgs> eventHandler = this.receiveShuoShuo;
                EventHandler<ReceiveShuoShuoArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ReceiveShuoShuoArgs> value2 = (EventHandler<ReceiveShuoShuoArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ReceiveShuoShuoArgs>>(ref this.receiveShuoShuo, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnLostConnection. Handlers run on the thread that calls that method, not on the
        /// thread that subscribed them.
        /// </summary>
        public event EventHandler<LostConnectionQQEventArgs> LostConnection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<LostConnectionQQEventArgs> eventHandler = this.lostConnection;
                EventHandler<LostConnectionQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<LostConnectionQQEventArgs> value2 = (EventHandler<LostConnectionQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    // Each retry recomputes value2 from the newest list. A subscription that races
                    // with an unsubscription on another thread therefore ends up with both changes
                    // applied.
                    eventHandler = Interlocked.CompareExchange<EventHandler<LostConnectionQQEventArgs>>(ref this.lostConnection, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<LostConnectionQQEventArgs> eventHandler = this.lostConnection;
                EventHandler<LostConnectionQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<LostConnectionQQEventArgs> value2 = (EventHandler<LostConnectionQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<LostConnectionQQEventArgs>>(ref this.lostConnection, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnSignatureChanged. Handlers receive the sender and the arguments exactly as the
        /// host supplies them.
        /// </summary>
        public event EventHandler<SignatureChangedQQEventArgs> SignatureChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<SignatureChangedQQEventArgs> eventHandler = this.signatureChanged;
                EventHandler<SignatureChangedQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<SignatureChangedQQEventArgs> value2 = (EventHandler<SignatureChangedQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<SignatureChangedQQEventArgs>>(ref this.signatureChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<SignatureChangedQQEventArgs> eventHandler = this.signatureChanged;
                EventHandler<SignatureChangedQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // Remove does not throw for a handler that is absent, so a second unsubscribe
                    // of the same handler just rewrites the same list.
                    EventHandler<SignatureChangedQQEventArgs> value2 = (EventHandler<SignatureChangedQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<SignatureChangedQQEventArgs>>(ref this.signatureChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnStatusChanged. The accessor pair follows the same sequence as every other event
        /// in this class: take a snapshot, build the new list, compare-and-swap.
        /// </summary>
        public event EventHandler<StatusChangedQQEventArgs> StatusChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<StatusChangedQQEventArgs> eventHandler = this.statusChanged;
                EventHandler<StatusChangedQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<StatusChangedQQEventArgs> value2 = (EventHandler<StatusChangedQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    // The exchange is what publishes the new list. Because it is atomic, a
                    // concurrent raise reads either the old list or the new one, never a partly
                    // built one.
                    eventHandler = Interlocked.CompareExchange<EventHandler<StatusChangedQQEventArgs>>(ref this.statusChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<StatusChangedQQEventArgs> eventHandler = this.statusChanged;
                EventHandler<StatusChangedQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<StatusChangedQQEventArgs> value2 = (EventHandler<StatusChangedQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<StatusChangedQQEventArgs>>(ref this.statusChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnAddedToClusterInvite, which is separate from AddedToCluster below. An add-in
        /// that wants both must subscribe to each.
        /// </summary>
        public event EventHandler<AddedToClusterInviteQQEventArgs> AddedToClusterInvite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<AddedToClusterInviteQQEventArgs> eventHandler = this.addedToClusterInvite;
                EventHandler<AddedToClusterInviteQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // Appending keeps subscription order, so handlers attached earlier run before
                    // this one when the invitation is raised.
                    EventHandler<AddedToClusterInviteQQEventArgs> value2 = (EventHandler<AddedToClusterInviteQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<AddedToClusterInviteQQEventArgs>>(ref this.addedToClusterInvite, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<AddedToClusterInviteQQEventArgs> eventHandler = this.addedToClusterInvite;
                EventHandler<AddedToClusterInviteQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<AddedToClusterInviteQQEventArgs> value2 = (EventHandler<AddedToClusterInviteQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<AddedToClusterInviteQQEventArgs>>(ref this.addedToClusterInvite, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnAddedToCluster. Its accessors change only addedToCluster.
        /// </summary>
        public event EventHandler<AddedToClusterQQEventArgs> AddedToCluster
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<AddedToClusterQQEventArgs> eventHandler = this.addedToCluster;
                EventHandler<AddedToClusterQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<AddedToClusterQQEventArgs> value2 = (EventHandler<AddedToClusterQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<AddedToClusterQQEventArgs>>(ref this.addedToCluster, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<AddedToClusterQQEventArgs> eventHandler = this.addedToCluster;
                EventHandler<AddedToClusterQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<AddedToClusterQQEventArgs> value2 = (EventHandler<AddedToClusterQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    // Comparing with eventHandler2 rather than reading the field again makes the
                    // loop check exactly the list the removal was computed from.
                    eventHandler = Interlocked.CompareExchange<EventHandler<AddedToClusterQQEventArgs>>(ref this.addedToCluster, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnRejectJoinCluster. With no subscribers, raising it does nothing.
        /// </summary>
        public event EventHandler<RejectJoinClusterQQEventArgs> RejectJoinCluster
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<RejectJoinClusterQQEventArgs> eventHandler = this.rejectJoinCluster;
                EventHandler<RejectJoinClusterQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<RejectJoinClusterQQEventArgs> value2 = (EventHandler<RejectJoinClusterQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<RejectJoinClusterQQEventArgs>>(ref this.rejectJoinCluster, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<RejectJoinClusterQQEventArgs> eventHandler = this.rejectJoinCluster;
                EventHandler<RejectJoinClusterQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<RejectJoinClusterQQEventArgs> value2 = (EventHandler<RejectJoinClusterQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<RejectJoinClusterQQEventArgs>>(ref this.rejectJoinCluster, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnAddToClusterNeedAuth. The handler list is built up and torn down only through
        /// these two accessors.
        /// </summary>
        public event EventHandler<AddToClusterNeedAuthQQEventArgs> AddToClusterNeedAuth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<AddToClusterNeedAuthQQEventArgs> eventHandler = this.addToClusterNeedAuth;
                EventHandler<AddToClusterNeedAuthQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<AddToClusterNeedAuthQQEventArgs> value2 = (EventHandler<AddToClusterNeedAuthQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<AddToClusterNeedAuthQQEventArgs>>(ref this.addToClusterNeedAuth, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<AddToClusterNeedAuthQQEventArgs> eventHandler = this.addToClusterNeedAuth;
                EventHandler<AddToClusterNeedAuthQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<AddToClusterNeedAuthQQEventArgs> value2 = (EventHandler<AddToClusterNeedAuthQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<AddToClusterNeedAuthQQEventArgs>>(ref this.addToClusterNeedAuth, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnMemberExitCluster. A handler removed by another thread while a raise is running
        /// can still receive that one notification, because the raise holds the earlier list.
        /// </summary>
        public event EventHandler<MemberExitClusterQQEventArgs> MemberExitCluster
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<MemberExitClusterQQEventArgs> eventHandler = this.memberExitCluster;
                EventHandler<MemberExitClusterQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<MemberExitClusterQQEventArgs> value2 = (EventHandler<MemberExitClusterQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<MemberExitClusterQQEventArgs>>(ref this.memberExitCluster, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<MemberExitClusterQQEventArgs> eventHandler = this.memberExitCluster;
                EventHandler<MemberExitClusterQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<MemberExitClusterQQEventArgs> value2 = (EventHandler<MemberExitClusterQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<MemberExitClusterQQEventArgs>>(ref this.memberExitCluster, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnClusterEvent, whose argument type is ClusterEventArgs. It has its own field, so
        /// raising one of the more specific cluster events never calls these handlers.
        /// </summary>
        public event EventHandler<ClusterEventArgs> ClusterEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<ClusterEventArgs> eventHandler = this.clusterEvent;
                EventHandler<ClusterEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ClusterEventArgs> value2 = (EventHandler<ClusterEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ClusterEventArgs>>(ref this.clusterEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ClusterEventArgs> eventHandler = this.clusterEvent;
                EventHandler<ClusterEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ClusterEventArgs> value2 = (EventHandler<ClusterEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ClusterEventArgs>>(ref this.clusterEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnAddMeFriend and is kept apart from AddMeFriendNeedAuth below.
        /// </summary>
        public event EventHandler<AddMeFriendQQEventArgs> AddMeFriend
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<AddMeFriendQQEventArgs> eventHandler = this.addMeFriend;
                EventHandler<AddMeFriendQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<AddMeFriendQQEventArgs> value2 = (EventHandler<AddMeFriendQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<AddMeFriendQQEventArgs>>(ref this.addMeFriend, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<AddMeFriendQQEventArgs> eventHandler = this.addMeFriend;
                EventHandler<AddMeFriendQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<AddMeFriendQQEventArgs> value2 = (EventHandler<AddMeFriendQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<AddMeFriendQQEventArgs>>(ref this.addMeFriend, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnAddMeFriendNeedAuth. Subscribing to this event alone does not deliver
        /// AddMeFriend notifications.
        /// </summary>
        public event EventHandler<AddMeFriendNeedAuthQQEventArgs> AddMeFriendNeedAuth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<AddMeFriendNeedAuthQQEventArgs> eventHandler = this.addMeFriendNeedAuth;
                EventHandler<AddMeFriendNeedAuthQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<AddMeFriendNeedAuthQQEventArgs> value2 = (EventHandler<AddMeFriendNeedAuthQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<AddMeFriendNeedAuthQQEventArgs>>(ref this.addMeFriendNeedAuth, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<AddMeFriendNeedAuthQQEventArgs> eventHandler = this.addMeFriendNeedAuth;
                EventHandler<AddMeFriendNeedAuthQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<AddMeFriendNeedAuthQQEventArgs> value2 = (EventHandler<AddMeFriendNeedAuthQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<AddMeFriendNeedAuthQQEventArgs>>(ref this.addMeFriendNeedAuth, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnCardChanged. Several add-ins may attach handlers here, and each handler is
        /// called once per notification for every time it was added.
        /// </summary>
        public event EventHandler<CardChangedQQEventArgs> CardChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<CardChangedQQEventArgs> eventHandler = this.cardChanged;
                EventHandler<CardChangedQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<CardChangedQQEventArgs> value2 = (EventHandler<CardChangedQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<CardChangedQQEventArgs>>(ref this.cardChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<CardChangedQQEventArgs> eventHandler = this.cardChanged;
                EventHandler<CardChangedQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<CardChangedQQEventArgs> value2 = (EventHandler<CardChangedQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<CardChangedQQEventArgs>>(ref this.cardChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnClusterAdminChanged. The list lives only in clusterAdminChanged, separate from
        /// every other cluster event.
        /// </summary>
        public event EventHandler<ClusterAdminChangedQQEventArgs> ClusterAdminChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<ClusterAdminChangedQQEventArgs> eventHandler = this.clusterAdminChanged;
                EventHandler<ClusterAdminChangedQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ClusterAdminChangedQQEventArgs> value2 = (EventHandler<ClusterAdminChangedQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ClusterAdminChangedQQEventArgs>>(ref this.clusterAdminChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ClusterAdminChangedQQEventArgs> eventHandler = this.clusterAdminChanged;
                EventHandler<ClusterAdminChangedQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ClusterAdminChangedQQEventArgs> value2 = (EventHandler<ClusterAdminChangedQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ClusterAdminChangedQQEventArgs>>(ref this.clusterAdminChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnKeepAlive. Handlers run inside that call, so a slow handler delays the host's
        /// return from OnKeepAlive by the same amount.
        /// </summary>
        public event EventHandler<KeepAliveQQEventArgs> KeepAlive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<KeepAliveQQEventArgs> eventHandler = this.keepAlive;
                EventHandler<KeepAliveQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<KeepAliveQQEventArgs> value2 = (EventHandler<KeepAliveQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<KeepAliveQQEventArgs>>(ref this.keepAlive, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<KeepAliveQQEventArgs> eventHandler = this.keepAlive;
                EventHandler<KeepAliveQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<KeepAliveQQEventArgs> value2 = (EventHandler<KeepAliveQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<KeepAliveQQEventArgs>>(ref this.keepAlive, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnQQLevel, using the same lock-free add and remove pattern as the events above.
        /// </summary>
        public event EventHandler<QQLevelQQEventArgs> QQLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<QQLevelQQEventArgs> eventHandler = this.qqLevel;
                EventHandler<QQLevelQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QQLevelQQEventArgs> value2 = (EventHandler<QQLevelQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QQLevelQQEventArgs>>(ref this.qqLevel, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<QQLevelQQEventArgs> eventHandler = this.qqLevel;
                EventHandler<QQLevelQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QQLevelQQEventArgs> value2 = (EventHandler<QQLevelQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QQLevelQQEventArgs>>(ref this.qqLevel, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnLicence. Subscribers attached here see only notifications raised through that
        /// method.
        /// </summary>
        public event EventHandler<LicenceQQEventArgs> Licence
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<LicenceQQEventArgs> eventHandler = this.licence;
                EventHandler<LicenceQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<LicenceQQEventArgs> value2 = (EventHandler<LicenceQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<LicenceQQEventArgs>>(ref this.licence, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<LicenceQQEventArgs> eventHandler = this.licence;
                EventHandler<LicenceQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<LicenceQQEventArgs> value2 = (EventHandler<LicenceQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<LicenceQQEventArgs>>(ref this.licence, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnLoginStatusChanged. This is a separate event from LoginSuccessed, and each one
        /// reaches only its own subscribers.
        /// </summary>
        public event EventHandler<LoginStatusChangedQQEventArgs> LoginStatusChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<LoginStatusChangedQQEventArgs> eventHandler = this.loginStatusChanged;
                EventHandler<LoginStatusChangedQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<LoginStatusChangedQQEventArgs> value2 = (EventHandler<LoginStatusChangedQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<LoginStatusChangedQQEventArgs>>(ref this.loginStatusChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<LoginStatusChangedQQEventArgs> eventHandler = this.loginStatusChanged;
                EventHandler<LoginStatusChangedQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<LoginStatusChangedQQEventArgs> value2 = (EventHandler<LoginStatusChangedQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<LoginStatusChangedQQEventArgs>>(ref this.loginStatusChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnClusterNoticeChanged, whose argument type is ClusterNoticeChangedEventArgs.
        /// </summary>
        public event EventHandler<ClusterNoticeChangedEventArgs> ClusterNoticeChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<ClusterNoticeChangedEventArgs> eventHandler = this.clusterNoticeChanged;
                EventHandler<ClusterNoticeChangedEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ClusterNoticeChangedEventArgs> value2 = (EventHandler<ClusterNoticeChangedEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ClusterNoticeChangedEventArgs>>(ref this.clusterNoticeChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ClusterNoticeChangedEventArgs> eventHandler = this.clusterNoticeChanged;
                EventHandler<ClusterNoticeChangedEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ClusterNoticeChangedEventArgs> value2 = (EventHandler<ClusterNoticeChangedEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ClusterNoticeChangedEventArgs>>(ref this.clusterNoticeChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnVerifyImage. Each handler attached here receives the same argument object the
        /// host passes in.
        /// </summary>
        public event EventHandler<VerifyImageQQEventArgs> VerifyImage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<VerifyImageQQEventArgs> eventHandler = this.verifyImage;
                EventHandler<VerifyImageQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<VerifyImageQQEventArgs> value2 = (EventHandler<VerifyImageQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<VerifyImageQQEventArgs>>(ref this.verifyImage, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<VerifyImageQQEventArgs> eventHandler = this.verifyImage;
                EventHandler<VerifyImageQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<VerifyImageQQEventArgs> value2 = (EventHandler<VerifyImageQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<VerifyImageQQEventArgs>>(ref this.verifyImage, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnSilencedQQEvent. The raise method keeps the event's full name, unlike OnQQPay.
        /// </summary>
        public event EventHandler<SilencedQQEventArgs> SilencedQQEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<SilencedQQEventArgs> eventHandler = this.silencedQQEvent;
                EventHandler<SilencedQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<SilencedQQEventArgs> value2 = (EventHandler<SilencedQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<SilencedQQEventArgs>>(ref this.silencedQQEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<SilencedQQEventArgs> eventHandler = this.silencedQQEvent;
                EventHandler<SilencedQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<SilencedQQEventArgs> value2 = (EventHandler<SilencedQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<SilencedQQEventArgs>>(ref this.silencedQQEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Backs OnQQPay. These accessors are the last copy of the shared pattern, so a change to
        /// the pattern has to be made in every event's add and remove bodies alike.
        /// </summary>
        public event EventHandler<QQPayEventArgs> QQPayEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<QQPayEventArgs> eventHandler = this.qqPayEvent;
                EventHandler<QQPayEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QQPayEventArgs> value2 = (EventHandler<QQPayEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QQPayEventArgs>>(ref this.qqPayEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<QQPayEventArgs> eventHandler = this.qqPayEvent;
                EventHandler<QQPayEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<QQPayEventArgs> value2 = (EventHandler<QQPayEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<QQPayEventArgs>>(ref this.qqPayEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Raises QQPayEvent. When nobody is subscribed it does nothing; otherwise it calls every
        /// handler in subscription order before returning.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnQQPay(object sender, QQPayEventArgs e)
        {
            // A null field means no subscribers. Skipping avoids invoking a null delegate, and e
            // is then never looked at.
            if (this.qqPayEvent != null)
            {
                // Invoking a multicast delegate runs each entry in turn on this thread. If one
                // handler throws, the exception propagates to the caller of OnQQPay and the
                // handlers later in the list are not called.
                this.qqPayEvent(sender, e);
            }
        }

        /// <summary>
        /// Raises VerifyImage. The same e object is handed to each handler in turn, so if its type
        /// allows changes, a later handler sees what an earlier one set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnVerifyImage(object sender, VerifyImageQQEventArgs e)
        {
            if (this.verifyImage != null)
            {
                this.verifyImage(sender, e);
            }
        }

        /// <summary>
        /// Raises ClusterNoticeChanged. sender is forwarded unchanged rather than replaced with
        /// this, so handlers see whatever object the host passes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnClusterNoticeChanged(object sender, ClusterNoticeChangedEventArgs e)
        {
            if (this.clusterNoticeChanged != null)
            {
                this.clusterNoticeChanged(sender, e);
            }
        }

        /// <summary>
        /// Raises LoginSuccessed for the handlers attached through the accessors above. A handler
        /// added later misses the notifications raised before it subscribed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLoginSuccessed(object sender, LoginSuccessedQQEventArgs e)
        {
            if (this.loginSuccessed != null)
            {
                // The call returns only after every LoginSuccessed handler has finished.
                this.loginSuccessed(sender, e);
            }
        }

        /// <summary>
        /// Raises ReceiveNormalIM. Handlers run synchronously with the host, which cannot continue
        /// until all of them have returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnReceiveNormalIM(object sender, ReceiveNormalIMQQEventArgs e)
        {
            if (this.receiveNormalIM != null)
            {
                this.receiveNormalIM(sender, e);
            }
        }

        /// <summary>
        /// Raises ReceiveTempIM. Like every On method it returns nothing, so handlers can report
        /// back only through e or through their own state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnReceiveTempIM(object sender, ReceiveTempIMQQEventArgs e)
        {
            if (this.receiveTempIM != null)
            {
                this.receiveTempIM(sender, e);
            }
        }

        /// <summary>
        /// Raises ReceiveVibration. NoInlining keeps this a distinct frame, so the stack trace of a
        /// handler exception shows OnReceiveVibration between the host and the handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnReceiveVibration(object sender, ReceiveVibrationQQEventArgs e)
        {
            if (this.receiveVibration != null)
            {
                this.receiveVibration(sender, e);
            }
        }

        /// <summary>
        /// Raises ReceiveSubjectIM. Like every On method it is public, so any code holding the
        /// instance can raise it, not only the host.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnReceiveSubjectIM(object sender, ReceiveSubjectIMQQEventArgs e)
        {
            if (this.receiveSubjectIM != null)
            {
                this.receiveSubjectIM(sender, e);
            }
        }

        /// <summary>
        /// Raises ReceiveClusterIM with the host's arguments. A null e is passed through as is,
        /// because nothing here inspects it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnReceiveClusterIM(object sender, ReceiveClusterIMQQEventArgs e)
        {
            if (this.receiveClusterIM != null)
            {
                this.receiveClusterIM(sender, e);
            }
        }

        /// <summary>
        /// Raises LostConnection. With no handlers attached, this class records the loss nowhere.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLostConnection(object sender, LostConnectionQQEventArgs e)
        {
            if (this.lostConnection != null)
            {
                this.lostConnection(sender, e);
            }
        }

        /// <summary>
        /// Raises SignatureChanged. A handler that raises the same event again from inside its call
        /// re-enters this method, and the nested raise reads the field afresh.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnSignatureChanged(object sender, SignatureChangedQQEventArgs e)
        {
            if (this.signatureChanged != null)
            {
                this.signatureChanged(sender, e);
            }
        }

        /// <summary>
        /// Raises StatusChanged. Nothing stops several threads from calling it at once, and the
        /// handlers then run concurrently on those threads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStatusChanged(object sender, StatusChangedQQEventArgs e)
        {
            if (this.statusChanged != null)
            {
                this.statusChanged(sender, e);
            }
        }

        /// <summary>
        /// Raises AddedToClusterInvite. A handler that subscribes another handler during this call
        /// does not have the new one called for the current notification.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnAddedToClusterInvite(object sender, AddedToClusterInviteQQEventArgs e)
        {
            if (this.addedToClusterInvite != null)
            {
                this.addedToClusterInvite(sender, e);
            }
        }

        /// <summary>
        /// Raises AddedToCluster. Only handlers in addedToCluster run; invitation handlers are left
        /// alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnAddedToCluster(object sender, AddedToClusterQQEventArgs e)
        {
            if (this.addedToCluster != null)
            {
                this.addedToCluster(sender, e);
            }
        }

        /// <summary>
        /// Raises RejectJoinCluster. Handlers run in the order they were subscribed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnRejectJoinCluster(object sender, RejectJoinClusterQQEventArgs e)
        {
            if (this.rejectJoinCluster != null)
            {
                this.rejectJoinCluster(sender, e);
            }
        }

        /// <summary>
        /// Raises AddToClusterNeedAuth. Any reply a handler makes has to go through its own code,
        /// since this method returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnAddToClusterNeedAuth(object sender, AddToClusterNeedAuthQQEventArgs e)
        {
            if (this.addToClusterNeedAuth != null)
            {
                this.addToClusterNeedAuth(sender, e);
            }
        }

        /// <summary>
        /// Raises MemberExitCluster. An exception from any handler ends the raise and reaches the
        /// host.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnMemberExitCluster(object sender, MemberExitClusterQQEventArgs e)
        {
            if (this.memberExitCluster != null)
            {
                this.memberExitCluster(sender, e);
            }
        }

        /// <summary>
        /// Raises AddMeFriend. A handler subscribed twice is called twice here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnAddMeFriend(object sender, AddMeFriendQQEventArgs e)
        {
            if (this.addMeFriend != null)
            {
                this.addMeFriend(sender, e);
            }
        }

        /// <summary>
        /// Raises AddMeFriendNeedAuth with the sender and arguments unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnAddMeFriendNeedAuth(object sender, AddMeFriendNeedAuthQQEventArgs e)
        {
            if (this.addMeFriendNeedAuth != null)
            {
                this.addMeFriendNeedAuth(sender, e);
            }
        }

        /// <summary>
        /// Raises CardChanged. When the field is null the call returns at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnCardChanged(object sender, CardChangedQQEventArgs e)
        {
            if (this.cardChanged != null)
            {
                this.cardChanged(sender, e);
            }
        }

        /// <summary>
        /// Raises ClusterAdminChanged for the handlers attached to that event only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnClusterAdminChanged(object sender, ClusterAdminChangedQQEventArgs e)
        {
            if (this.clusterAdminChanged != null)
            {
                this.clusterAdminChanged(sender, e);
            }
        }

        /// <summary>
        /// Raises KeepAlive. Every raise calls all current handlers, so each keep-alive reaches
        /// every subscriber.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnKeepAlive(object sender, KeepAliveQQEventArgs e)
        {
            if (this.keepAlive != null)
            {
                this.keepAlive(sender, e);
            }
        }

        /// <summary>
        /// Raises QQLevel. It has the same check-then-invoke shape as every other On method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnQQLevel(object sender, QQLevelQQEventArgs e)
        {
            if (this.qqLevel != null)
            {
                this.qqLevel(sender, e);
            }
        }

        /// <summary>
        /// Raises Licence. Handlers run synchronously before this call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLicence(object sender, LicenceQQEventArgs e)
        {
            if (this.licence != null)
            {
                this.licence(sender, e);
            }
        }

        /// <summary>
        /// Raises LoginStatusChanged. It is independent of OnLoginSuccessed, and neither one calls
        /// the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLoginStatusChanged(object sender, LoginStatusChangedQQEventArgs e)
        {
            if (this.loginStatusChanged != null)
            {
                this.loginStatusChanged(sender, e);
            }
        }

        /// <summary>
        /// Raises ClusterEvent. The specific cluster raise methods never call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnClusterEvent(object sender, ClusterEventArgs e)
        {
            if (this.clusterEvent != null)
            {
                this.clusterEvent(sender, e);
            }
        }

        /// <summary>
        /// Raises SilencedQQEvent. Handlers see the host's sender, not this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnSilencedQQEvent(object sender, SilencedQQEventArgs e)
        {
            if (this.silencedQQEvent != null)
            {
                this.silencedQQEvent(sender, e);
            }
        }

        /// <summary>
        /// Raises ReceiveShuoShuo. Its argument type is ReceiveShuoShuoArgs, matching the event's
        /// field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnReceiveShuoShuo(object sender, ReceiveShuoShuoArgs e)
        {
            if (this.receiveShuoShuo != null)
            {
                this.receiveShuoShuo(sender, e);
            }
        }
    
        public event EventHandler<SignQQEventArgs> SignQQEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<SignQQEventArgs> eventHandler = this.signQQEvent;
                EventHandler<SignQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<SignQQEventArgs> value2 = (EventHandler<SignQQEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<SignQQEventArgs>>(ref this.signQQEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<SignQQEventArgs> eventHandler = this.signQQEvent;
                EventHandler<SignQQEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<SignQQEventArgs> value2 = (EventHandler<SignQQEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<SignQQEventArgs>>(ref this.signQQEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnSignQQEvent(object sender, SignQQEventArgs e)
        {
            if (this.signQQEvent != null)
            {
                this.signQQEvent(sender, e);
            }
        }

        public event EventHandler<RecallEventArgs> RecallQQEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<RecallEventArgs> eventHandler = this.recallQQEvent;
                EventHandler<RecallEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<RecallEventArgs> value2 = (EventHandler<RecallEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<RecallEventArgs>>(ref this.recallQQEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<RecallEventArgs> eventHandler = this.recallQQEvent;
                EventHandler<RecallEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<RecallEventArgs> value2 = (EventHandler<RecallEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<RecallEventArgs>>(ref this.recallQQEvent, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnRecallQQEvent(object sender, RecallEventArgs e)
        {
            if (this.recallQQEvent != null)
            {
                this.recallQQEvent(sender, e);
            }
        }

        public event EventHandler<OutputReplaceEventArgs> OutputReplace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                EventHandler<OutputReplaceEventArgs> eventHandler = this.outputReplace;
                EventHandler<OutputReplaceEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<OutputReplaceEventArgs> value2 = (EventHandler<OutputReplaceEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<OutputReplaceEventArgs>>(ref this.outputReplace, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<OutputReplaceEventArgs> eventHandler = this.outputReplace;
                EventHandler<OutputReplaceEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<OutputReplaceEventArgs> value2 = (EventHandler<OutputReplaceEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<OutputReplaceEventArgs>>(ref this.outputReplace, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnOutputReplace(object sender, OutputReplaceEventArgs e)
        {
            if (this.outputReplace != null)
            {
                this.outputReplace(sender, e);
            }
        }
}
}
