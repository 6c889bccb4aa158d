using System;
using System.Collections.Generic;
using Grpc.Core;

namespace Dallatix.Scripting.RPCSupport
{
    /// <summary>
    /// Provides a way to store references to application objects held in memory distinctly from one another
    /// </summary>
    /// <remarks>
    /// This is useful for scripting mode where its not guaranteed that the a COM object is preserved
    /// between calls
    /// </remarks>
    public class ObjectReferences
    {
        /// <summary>
        /// Weak references do not keep objects alive, so an entry can remain after its target has
        /// been collected.
        /// </summary>
        private Dictionary<string, WeakReference<object>> _references;
        public ObjectReferences()
        {
            _references = new Dictionary<string, WeakReference<object>>();
        }

        /// <summary>
        /// Attempts to retrieve an application COM object from its unique identifier
        /// </summary>
        /// <param name="objectId">the unique identifier of the object</param>
        /// <param name="reference">the output to store the object in</param>
        /// <exception cref="RpcException">If the requested object cannot be found or is of the wrong type</exception>
        public void TryGetReference<T>(string objectId, out T reference) where T : class
        {

            // Throws InvalidArgument for an unknown id before the dictionary is indexed.
            CheckObjectReferenceExists(objectId);
            object? outObject;
            if (_references[objectId].TryGetTarget(out outObject))
            {
                // A target of a different type gives null here, not an exception.
                reference = (outObject as T)!;
            }
            else
            {
                // The id is known but its object has been collected, so the client must fetch a
                // new reference.
                throw new RpcException(new Status(StatusCode.InvalidArgument, "The reference to this object is no longer valid. This may have been caused by the object being deleted between accesses. Try getting a new reference from the application. \n\n For example: if you deleted the first bolt property, get a new reference to it using something like boltProp1 = model.GetBoltProperties()[0]"));
            }
        }

        /// <summary>
        /// Stores an applicaton COM object with the given the key objectId, for use later
        /// </summary>
        /// <param name="objectId">the unique identifier of the object</param>
        /// <param name="obj">the object to store the reference to</param>
        public void StoreReference<T>(string objectId, T obj) where T : class
        {
            // Storing under an existing id replaces the previous reference.
            _references[objectId] = new WeakReference<object>(obj);
        }

        private void CheckObjectReferenceExists(string objectId)
        {
            if (!_references.ContainsKey(objectId))
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, "Object not found"));
            }
        }
    }
}
