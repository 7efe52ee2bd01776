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
                EventHandler<LoginSuccessedQQEventArgs> observed = this.loginSuccessed;
                // Holds the snapshot the new list is built from. The loop uses it to tell whether
                // the field still held that list when the write was attempted.
                EventHandler<LoginSuccessedQQEventArgs> snapshot;
                do
                {
                    // Each pass starts from the latest observed list. On the first pass this is
                    // the value read above; after a lost race it is whatever another thread had
                    // just stored.
                    snapshot = observed;
                    // Delegates are immutable, so Combine builds a new list with value appended
                    // and leaves the snapshot untouched. A raise that already read the old list
                    // keeps running it unchanged. Combine(null, value) returns value itself, so
                    // the first subscriber becomes the whole list. The cast is needed because
                    // Combine returns the base Delegate type.
                    EventHandler<LoginSuccessedQQEventArgs> newList = (EventHandler<LoginSuccessedQQEventArgs>)Delegate.Combine(snapshot, value);
                    // CompareExchange stores newList only if the field still refers to the
                    // snapshot, and it always returns what the field held just before. Example:
                    // this thread snapshots null, then another thread stores handler B first. The
                    // exchange fails and returns B, so the loop runs again with B as the snapshot
                    // and stores B followed by this handler.
                    observed = Interlocked.CompareExchange<EventHandler<LoginSuccessedQQEventArgs>>(ref this.loginSuccessed, newList, snapshot);
                }
                while (observed != snapshot);
            }
            // Unsubscribing mirrors the add loop, with Delegate.Remove in place of Combine. It
            // also carries NoInlining, so it stays a distinct call.
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Takes the same single snapshot as the add accessor. The loop repeats until the
                // removal has been applied to a field that no other thread changed in between.
                EventHandler<LoginSuccessedQQEventArgs> observed = this.loginSuccessed;
                EventHandler<LoginSuccessedQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    // Remove drops the last occurrence of value from the list and returns a new
                    // delegate. Example: with handlers A, B, A subscribed in that order, removing
                    // A leaves A, B. Removing a handler that is not subscribed returns the
                    // snapshot unchanged. Removing the only remaining handler returns null, after
                    // which OnLoginSuccessed does nothing.
                    EventHandler<LoginSuccessedQQEventArgs> newList = (EventHandler<LoginSuccessedQQEventArgs>)Delegate.Remove(snapshot, value);
                    // If another thread changed the field in the meantime, the returned value
                    // differs from snapshot and the removal is recomputed against it. A
                    // concurrent subscription is therefore never lost by writing back a stale
                    // list.
                    observed = Interlocked.CompareExchange<EventHandler<LoginSuccessedQQEventArgs>>(ref this.loginSuccessed, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<ReceiveNormalIMQQEventArgs> observed = this.receiveNormalIM;
                EventHandler<ReceiveNormalIMQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    // Combine(existing, null) returns existing, so subscribing a null handler
                    // leaves the list as it was. The exchange then writes back the same reference
                    // and the loop ends after one pass.
                    EventHandler<ReceiveNormalIMQQEventArgs> newList = (EventHandler<ReceiveNormalIMQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ReceiveNormalIMQQEventArgs>>(ref this.receiveNormalIM, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ReceiveNormalIMQQEventArgs> observed = this.receiveNormalIM;
                EventHandler<ReceiveNormalIMQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    // Delegate equality compares the target object and the method. A newly created
                    // delegate for the same instance method on the same object therefore removes
                    // the handler added earlier.
                    EventHandler<ReceiveNormalIMQQEventArgs> newList = (EventHandler<ReceiveNormalIMQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ReceiveNormalIMQQEventArgs>>(ref this.receiveNormalIM, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<ReceiveTempIMQQEventArgs> observed = this.receiveTempIM;
                EventHandler<ReceiveTempIMQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<ReceiveTempIMQQEventArgs> newList = (EventHandler<ReceiveTempIMQQEventArgs>)Delegate.Combine(snapshot, value);
                    // The loop ends once the value returned equals the snapshot, as it does after
                    // a successful exchange. Under contention a thread may go through the loop
                    // several times, but it never blocks.
                    observed = Interlocked.CompareExchange<EventHandler<ReceiveTempIMQQEventArgs>>(ref this.receiveTempIM, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ReceiveTempIMQQEventArgs> observed = this.receiveTempIM;
                EventHandler<ReceiveTempIMQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<ReceiveTempIMQQEventArgs> newList = (EventHandler<ReceiveTempIMQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ReceiveTempIMQQEventArgs>>(ref this.receiveTempIM, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<ReceiveVibrationQQEventArgs> observed = this.receiveVibration;
                EventHandler<ReceiveVibrationQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    // If value is itself a multicast delegate, Combine appends all of its entries
                    // in order. One call can therefore subscribe several handlers at once.
                    EventHandler<ReceiveVibrationQQEventArgs> newList = (EventHandler<ReceiveVibrationQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ReceiveVibrationQQEventArgs>>(ref this.receiveVibration, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ReceiveVibrationQQEventArgs> observed = this.receiveVibration;
                EventHandler<ReceiveVibrationQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    // Removing a multicast value succeeds only when its whole invocation list
                    // appears as a contiguous run in the current list. Otherwise the list comes
                    // back unchanged.
                    EventHandler<ReceiveVibrationQQEventArgs> newList = (EventHandler<ReceiveVibrationQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ReceiveVibrationQQEventArgs>>(ref this.receiveVibration, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<ReceiveSubjectIMQQEventArgs> observed = this.receiveSubjectIM;
                EventHandler<ReceiveSubjectIMQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<ReceiveSubjectIMQQEventArgs> newList = (EventHandler<ReceiveSubjectIMQQEventArgs>)Delegate.Combine(snapshot, value);
                    // The generic CompareExchange works here because delegate types are reference
                    // types. The comparison it makes against the snapshot is by reference, not by
                    // delegate equality.
                    observed = Interlocked.CompareExchange<EventHandler<ReceiveSubjectIMQQEventArgs>>(ref this.receiveSubjectIM, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ReceiveSubjectIMQQEventArgs> observed = this.receiveSubjectIM;
                EventHandler<ReceiveSubjectIMQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<ReceiveSubjectIMQQEventArgs> newList = (EventHandler<ReceiveSubjectIMQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ReceiveSubjectIMQQEventArgs>>(ref this.receiveSubjectIM, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<ReceiveClusterIMQQEventArgs> observed = this.receiveClusterIM;
                EventHandler<ReceiveClusterIMQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<ReceiveClusterIMQQEventArgs> newList = (EventHandler<ReceiveClusterIMQQEventArgs>)Delegate.Combine(snapshot, value);
                    // A failed exchange leaves the field as the other thread set it. Nothing this
                    // pass wrote is kept, and the newList it built is discarded.
                    observed = Interlocked.CompareExchange<EventHandler<ReceiveClusterIMQQEventArgs>>(ref this.receiveClusterIM, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ReceiveClusterIMQQEventArgs> observed = this.receiveClusterIM;
                EventHandler<ReceiveClusterIMQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    // Removing from a null field returns null. Unsubscribing when nobody is
                    // subscribed therefore writes null back and leaves the event empty.
                    EventHandler<ReceiveClusterIMQQEventArgs> newList = (EventHandler<ReceiveClusterIMQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ReceiveClusterIMQQEventArgs>>(ref this.receiveClusterIM, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<ReceiveShuoShuoArgs> observed = this.receiveShuoShuo;
                EventHandler<ReceiveShuoShuoArgs> snapshot;
                do
                {
                    snapshot = observed;
                    // newList is local to this pass, and no other thread can see it until the
                    // exchange succeeds.
                    EventHandler<ReceiveShuoShuoArgs> newList = (EventHandler<ReceiveShuoShuoArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ReceiveShuoShuoArgs>>(ref this.receiveShuoShuo, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ReceiveShuoShuoArgs> observed = this.receiveShuoShuo;
                EventHandler<ReceiveShuoShuoArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<ReceiveShuoShuoArgs> newList = (EventHandler<ReceiveShuoShuoArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ReceiveShuoShuoArgs>>(ref this.receiveShuoShuo, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<LostConnectionQQEventArgs> observed = this.lostConnection;
                EventHandler<LostConnectionQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<LostConnectionQQEventArgs> newList = (EventHandler<LostConnectionQQEventArgs>)Delegate.Combine(snapshot, value);
                    // Each retry recomputes newList from the newest list. A subscription that races
                    // with an unsubscription on another thread therefore ends up with both changes
                    // applied.
                    observed = Interlocked.CompareExchange<EventHandler<LostConnectionQQEventArgs>>(ref this.lostConnection, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<LostConnectionQQEventArgs> observed = this.lostConnection;
                EventHandler<LostConnectionQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<LostConnectionQQEventArgs> newList = (EventHandler<LostConnectionQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<LostConnectionQQEventArgs>>(ref this.lostConnection, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<SignatureChangedQQEventArgs> observed = this.signatureChanged;
                EventHandler<SignatureChangedQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<SignatureChangedQQEventArgs> newList = (EventHandler<SignatureChangedQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<SignatureChangedQQEventArgs>>(ref this.signatureChanged, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<SignatureChangedQQEventArgs> observed = this.signatureChanged;
                EventHandler<SignatureChangedQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    // Remove does not throw for a handler that is absent, so a second unsubscribe
                    // of the same handler just rewrites the same list.
                    EventHandler<SignatureChangedQQEventArgs> newList = (EventHandler<SignatureChangedQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<SignatureChangedQQEventArgs>>(ref this.signatureChanged, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<StatusChangedQQEventArgs> observed = this.statusChanged;
                EventHandler<StatusChangedQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<StatusChangedQQEventArgs> newList = (EventHandler<StatusChangedQQEventArgs>)Delegate.Combine(snapshot, value);
                    // The exchange is what publishes the new list. Because it is atomic, a
                    // concurrent raise reads either the old list or the new one, never a partly
                    // built one.
                    observed = Interlocked.CompareExchange<EventHandler<StatusChangedQQEventArgs>>(ref this.statusChanged, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<StatusChangedQQEventArgs> observed = this.statusChanged;
                EventHandler<StatusChangedQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<StatusChangedQQEventArgs> newList = (EventHandler<StatusChangedQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<StatusChangedQQEventArgs>>(ref this.statusChanged, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<AddedToClusterInviteQQEventArgs> observed = this.addedToClusterInvite;
                EventHandler<AddedToClusterInviteQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    // Appending keeps subscription order, so handlers attached earlier run before
                    // this one when the invitation is raised.
                    EventHandler<AddedToClusterInviteQQEventArgs> newList = (EventHandler<AddedToClusterInviteQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<AddedToClusterInviteQQEventArgs>>(ref this.addedToClusterInvite, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<AddedToClusterInviteQQEventArgs> observed = this.addedToClusterInvite;
                EventHandler<AddedToClusterInviteQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<AddedToClusterInviteQQEventArgs> newList = (EventHandler<AddedToClusterInviteQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<AddedToClusterInviteQQEventArgs>>(ref this.addedToClusterInvite, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<AddedToClusterQQEventArgs> observed = this.addedToCluster;
                EventHandler<AddedToClusterQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<AddedToClusterQQEventArgs> newList = (EventHandler<AddedToClusterQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<AddedToClusterQQEventArgs>>(ref this.addedToCluster, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<AddedToClusterQQEventArgs> observed = this.addedToCluster;
                EventHandler<AddedToClusterQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<AddedToClusterQQEventArgs> newList = (EventHandler<AddedToClusterQQEventArgs>)Delegate.Remove(snapshot, value);
                    // Comparing with snapshot rather than reading the field again makes the
                    // loop check exactly the list the removal was computed from.
                    observed = Interlocked.CompareExchange<EventHandler<AddedToClusterQQEventArgs>>(ref this.addedToCluster, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<RejectJoinClusterQQEventArgs> observed = this.rejectJoinCluster;
                EventHandler<RejectJoinClusterQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<RejectJoinClusterQQEventArgs> newList = (EventHandler<RejectJoinClusterQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<RejectJoinClusterQQEventArgs>>(ref this.rejectJoinCluster, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<RejectJoinClusterQQEventArgs> observed = this.rejectJoinCluster;
                EventHandler<RejectJoinClusterQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<RejectJoinClusterQQEventArgs> newList = (EventHandler<RejectJoinClusterQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<RejectJoinClusterQQEventArgs>>(ref this.rejectJoinCluster, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<AddToClusterNeedAuthQQEventArgs> observed = this.addToClusterNeedAuth;
                EventHandler<AddToClusterNeedAuthQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<AddToClusterNeedAuthQQEventArgs> newList = (EventHandler<AddToClusterNeedAuthQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<AddToClusterNeedAuthQQEventArgs>>(ref this.addToClusterNeedAuth, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<AddToClusterNeedAuthQQEventArgs> observed = this.addToClusterNeedAuth;
                EventHandler<AddToClusterNeedAuthQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<AddToClusterNeedAuthQQEventArgs> newList = (EventHandler<AddToClusterNeedAuthQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<AddToClusterNeedAuthQQEventArgs>>(ref this.addToClusterNeedAuth, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<MemberExitClusterQQEventArgs> observed = this.memberExitCluster;
                EventHandler<MemberExitClusterQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<MemberExitClusterQQEventArgs> newList = (EventHandler<MemberExitClusterQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<MemberExitClusterQQEventArgs>>(ref this.memberExitCluster, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<MemberExitClusterQQEventArgs> observed = this.memberExitCluster;
                EventHandler<MemberExitClusterQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<MemberExitClusterQQEventArgs> newList = (EventHandler<MemberExitClusterQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<MemberExitClusterQQEventArgs>>(ref this.memberExitCluster, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<ClusterEventArgs> observed = this.clusterEvent;
                EventHandler<ClusterEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<ClusterEventArgs> newList = (EventHandler<ClusterEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ClusterEventArgs>>(ref this.clusterEvent, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ClusterEventArgs> observed = this.clusterEvent;
                EventHandler<ClusterEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<ClusterEventArgs> newList = (EventHandler<ClusterEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ClusterEventArgs>>(ref this.clusterEvent, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<AddMeFriendQQEventArgs> observed = this.addMeFriend;
                EventHandler<AddMeFriendQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<AddMeFriendQQEventArgs> newList = (EventHandler<AddMeFriendQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<AddMeFriendQQEventArgs>>(ref this.addMeFriend, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<AddMeFriendQQEventArgs> observed = this.addMeFriend;
                EventHandler<AddMeFriendQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<AddMeFriendQQEventArgs> newList = (EventHandler<AddMeFriendQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<AddMeFriendQQEventArgs>>(ref this.addMeFriend, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<AddMeFriendNeedAuthQQEventArgs> observed = this.addMeFriendNeedAuth;
                EventHandler<AddMeFriendNeedAuthQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<AddMeFriendNeedAuthQQEventArgs> newList = (EventHandler<AddMeFriendNeedAuthQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<AddMeFriendNeedAuthQQEventArgs>>(ref this.addMeFriendNeedAuth, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<AddMeFriendNeedAuthQQEventArgs> observed = this.addMeFriendNeedAuth;
                EventHandler<AddMeFriendNeedAuthQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<AddMeFriendNeedAuthQQEventArgs> newList = (EventHandler<AddMeFriendNeedAuthQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<AddMeFriendNeedAuthQQEventArgs>>(ref this.addMeFriendNeedAuth, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<CardChangedQQEventArgs> observed = this.cardChanged;
                EventHandler<CardChangedQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<CardChangedQQEventArgs> newList = (EventHandler<CardChangedQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<CardChangedQQEventArgs>>(ref this.cardChanged, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<CardChangedQQEventArgs> observed = this.cardChanged;
                EventHandler<CardChangedQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<CardChangedQQEventArgs> newList = (EventHandler<CardChangedQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<CardChangedQQEventArgs>>(ref this.cardChanged, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<ClusterAdminChangedQQEventArgs> observed = this.clusterAdminChanged;
                EventHandler<ClusterAdminChangedQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<ClusterAdminChangedQQEventArgs> newList = (EventHandler<ClusterAdminChangedQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ClusterAdminChangedQQEventArgs>>(ref this.clusterAdminChanged, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ClusterAdminChangedQQEventArgs> observed = this.clusterAdminChanged;
                EventHandler<ClusterAdminChangedQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<ClusterAdminChangedQQEventArgs> newList = (EventHandler<ClusterAdminChangedQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ClusterAdminChangedQQEventArgs>>(ref this.clusterAdminChanged, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<KeepAliveQQEventArgs> observed = this.keepAlive;
                EventHandler<KeepAliveQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<KeepAliveQQEventArgs> newList = (EventHandler<KeepAliveQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<KeepAliveQQEventArgs>>(ref this.keepAlive, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<KeepAliveQQEventArgs> observed = this.keepAlive;
                EventHandler<KeepAliveQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<KeepAliveQQEventArgs> newList = (EventHandler<KeepAliveQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<KeepAliveQQEventArgs>>(ref this.keepAlive, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<QQLevelQQEventArgs> observed = this.qqLevel;
                EventHandler<QQLevelQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<QQLevelQQEventArgs> newList = (EventHandler<QQLevelQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<QQLevelQQEventArgs>>(ref this.qqLevel, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<QQLevelQQEventArgs> observed = this.qqLevel;
                EventHandler<QQLevelQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<QQLevelQQEventArgs> newList = (EventHandler<QQLevelQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<QQLevelQQEventArgs>>(ref this.qqLevel, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<LicenceQQEventArgs> observed = this.licence;
                EventHandler<LicenceQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<LicenceQQEventArgs> newList = (EventHandler<LicenceQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<LicenceQQEventArgs>>(ref this.licence, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<LicenceQQEventArgs> observed = this.licence;
                EventHandler<LicenceQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<LicenceQQEventArgs> newList = (EventHandler<LicenceQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<LicenceQQEventArgs>>(ref this.licence, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<LoginStatusChangedQQEventArgs> observed = this.loginStatusChanged;
                EventHandler<LoginStatusChangedQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<LoginStatusChangedQQEventArgs> newList = (EventHandler<LoginStatusChangedQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<LoginStatusChangedQQEventArgs>>(ref this.loginStatusChanged, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<LoginStatusChangedQQEventArgs> observed = this.loginStatusChanged;
                EventHandler<LoginStatusChangedQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<LoginStatusChangedQQEventArgs> newList = (EventHandler<LoginStatusChangedQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<LoginStatusChangedQQEventArgs>>(ref this.loginStatusChanged, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<ClusterNoticeChangedEventArgs> observed = this.clusterNoticeChanged;
                EventHandler<ClusterNoticeChangedEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<ClusterNoticeChangedEventArgs> newList = (EventHandler<ClusterNoticeChangedEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ClusterNoticeChangedEventArgs>>(ref this.clusterNoticeChanged, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<ClusterNoticeChangedEventArgs> observed = this.clusterNoticeChanged;
                EventHandler<ClusterNoticeChangedEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<ClusterNoticeChangedEventArgs> newList = (EventHandler<ClusterNoticeChangedEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<ClusterNoticeChangedEventArgs>>(ref this.clusterNoticeChanged, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<VerifyImageQQEventArgs> observed = this.verifyImage;
                EventHandler<VerifyImageQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<VerifyImageQQEventArgs> newList = (EventHandler<VerifyImageQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<VerifyImageQQEventArgs>>(ref this.verifyImage, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<VerifyImageQQEventArgs> observed = this.verifyImage;
                EventHandler<VerifyImageQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<VerifyImageQQEventArgs> newList = (EventHandler<VerifyImageQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<VerifyImageQQEventArgs>>(ref this.verifyImage, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<SilencedQQEventArgs> observed = this.silencedQQEvent;
                EventHandler<SilencedQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<SilencedQQEventArgs> newList = (EventHandler<SilencedQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<SilencedQQEventArgs>>(ref this.silencedQQEvent, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<SilencedQQEventArgs> observed = this.silencedQQEvent;
                EventHandler<SilencedQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<SilencedQQEventArgs> newList = (EventHandler<SilencedQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<SilencedQQEventArgs>>(ref this.silencedQQEvent, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<QQPayEventArgs> observed = this.qqPayEvent;
                EventHandler<QQPayEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<QQPayEventArgs> newList = (EventHandler<QQPayEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<QQPayEventArgs>>(ref this.qqPayEvent, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<QQPayEventArgs> observed = this.qqPayEvent;
                EventHandler<QQPayEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<QQPayEventArgs> newList = (EventHandler<QQPayEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<QQPayEventArgs>>(ref this.qqPayEvent, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<SignQQEventArgs> observed = this.signQQEvent;
                EventHandler<SignQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<SignQQEventArgs> newList = (EventHandler<SignQQEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<SignQQEventArgs>>(ref this.signQQEvent, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<SignQQEventArgs> observed = this.signQQEvent;
                EventHandler<SignQQEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<SignQQEventArgs> newList = (EventHandler<SignQQEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<SignQQEventArgs>>(ref this.signQQEvent, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<RecallEventArgs> observed = this.recallQQEvent;
                EventHandler<RecallEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<RecallEventArgs> newList = (EventHandler<RecallEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<RecallEventArgs>>(ref this.recallQQEvent, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<RecallEventArgs> observed = this.recallQQEvent;
                EventHandler<RecallEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<RecallEventArgs> newList = (EventHandler<RecallEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<RecallEventArgs>>(ref this.recallQQEvent, newList, snapshot);
                }
                while (observed != snapshot);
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
                EventHandler<OutputReplaceEventArgs> observed = this.outputReplace;
                EventHandler<OutputReplaceEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<OutputReplaceEventArgs> newList = (EventHandler<OutputReplaceEventArgs>)Delegate.Combine(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<OutputReplaceEventArgs>>(ref this.outputReplace, newList, snapshot);
                }
                while (observed != snapshot);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                EventHandler<OutputReplaceEventArgs> observed = this.outputReplace;
                EventHandler<OutputReplaceEventArgs> snapshot;
                do
                {
                    snapshot = observed;
                    EventHandler<OutputReplaceEventArgs> newList = (EventHandler<OutputReplaceEventArgs>)Delegate.Remove(snapshot, value);
                    observed = Interlocked.CompareExchange<EventHandler<OutputReplaceEventArgs>>(ref this.outputReplace, newList, snapshot);
                }
                while (observed != snapshot);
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
