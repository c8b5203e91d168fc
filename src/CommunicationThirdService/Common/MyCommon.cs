/*
 * Wraps a non-generic Hashtable so that adding an existing key overwrites its value instead of
 * throwing, and removing a missing key does nothing. MyNetTimerHashtable builds on this for
 * NetTimer values: before a timer is replaced or removed, the timer stored under that key is
 * disabled, so a dropped timer stops firing. MyCommon has no members.
 */
using System;
using System.Collections;

namespace CommunicationThirdService.Common
{
    /// <summary>
    /// 自定义辅助类库
    /// </summary>
    class MyCommon
    {
    }
    /// <summary>
    /// 自定义用来包含DependencyObjects对象的哈希表
    /// </summary>
    public class MyHashtable
    {
        /// <summary>
        /// Subclasses work on this field directly, and the Hash setter can swap in a different
        /// table.
        /// </summary>
        protected Hashtable _hash = new Hashtable();
        /// <summary>
        /// 自定义用来包含DependencyObjects对象的哈希表
        /// </summary>
        public Hashtable Hash
        {
            get { return _hash; }
            set { _hash = value; }
        }
        /// <summary>
        /// 添加一项
        /// </summary>
        /// <param name="key"></param>
        /// <param name="content"></param>
        public virtual void Add(object key, object content)
        {
            // Hashtable.Add throws ArgumentException on an existing key, hence the check before
            // choosing add or overwrite. A null key throws from Contains.
            if (!_hash.Contains(key))
            {
                _hash.Add(key, content);
            }
            else
            {
                _hash[key] = content;
            }
        }
        /// <summary>
        /// 移除一项
        /// </summary>
        /// <param name="key"></param>
        public virtual void Remove(object key)
        {
            if (_hash.Contains(key))
            {
                _hash.Remove(key);
            }
        }
        /// <summary>
        /// 移除所有资源
        /// </summary>
        public virtual void RemoveALL()
        {
            // The keys are copied first because removing entries while enumerating Hash.Keys makes
            // the enumerator throw InvalidOperationException.
            foreach (object key in new ArrayList(Hash.Keys))
            {
                Remove(key);
            }
        }
    }
    /// <summary>
    /// 自定义用来包含NetTimer对象的哈希表
    /// </summary>
    public class MyNetTimerHashtable : MyHashtable
    {
        /// <summary>
        /// 添加一项
        /// </summary>
        /// <param name="key"></param>
        /// <param name="Timer"></param>
        public override void Add(object key, object Timer)
        {
            // The old timer is stopped before it is replaced. If the same NetTimer instance is
            // added again under its key, it ends up stored but disabled.
            if (_hash.Contains(key))
            {
                //关闭
                StopTimer(key);
                //添加
                _hash[key] = Timer;
            }
            else
            {
                _hash.Add(key, Timer);
            }
        }
        /// <summary>
        /// 移除一项
        /// </summary>
        /// <param name="key"></param>
        public override void Remove(object key)
        {
            if (_hash.Contains(key))
            {
                //关闭
                StopTimer(key);
                //移除
                _hash.Remove(key);
            }
        }
        /// <summary>
        /// 移除所有资源
        /// </summary>
        public override void RemoveALL()
        {
            // Iterates a snapshot of the keys and calls the overriding Remove, so each timer is
            // disabled before its entry is removed.
            foreach (object key in new ArrayList(Hash.Keys))
            {
                Remove(key);
            }
        }
        /// <summary>
        /// 关闭指定资源
        /// </summary>
        /// <param name="key"></param>
        void StopTimer(object key)
        {
            // A value that is not a NetTimer, or a null value, makes the cast throw. The exception
            // is swallowed, and the entry is still replaced or removed.
            try
            {
                ((NetTimer)_hash[key]).Enabled = false;
            }
            catch { }
        }
    }
}
