/*
 * Records, per property name, whether change notices for that property are locked. Lock and Unlock
 * set the flag to true or false and create the entry on first use. GetLock reads the flag back and
 * treats an unknown name as unlocked. Entries are never removed, so a name that has been unlocked
 * stays in the dictionary with false.
 */
using System.Collections.Generic;
using Selnevel.VeinApp.Common.Exceptions;

namespace Selnevel.VeinApp.FuncUnit.Calendar.Main.EventLabel
{
    /// <summary>
    /// == PropertyChangedLockManager ==
    /// プロパティの変更イベントのロック管理
    /// </summary>
    internal class PropertyChangedLockManager
    {
        /// <summary>
        /// ロックリスト
        /// </summary>
        private Dictionary<string, bool> _lockList;

        /// <summary>
        /// == PropertyChangedLockManager ==
        /// コンストラクタ
        /// </summary>
        public PropertyChangedLockManager()
        {
            _lockList = new Dictionary<string, bool>();
        }

        /// <summary>
        /// == Lock ==
        /// ロックをする
        /// </summary>
        /// <param name="name"></param>
        public void Lock(string name)
        {
            bool flag = false;
            bool ret = _lockList.TryGetValue(name, out flag);
            // The first use of a name creates its entry through Add; after that the existing value
            // is overwritten.
            if (!ret)
            {
                Add(name, true);
            }
            else
            {
                _lockList[name] = true;
            }
        }

        /// <summary>
        /// == Unlock ==
        /// ロックを解除する
        /// </summary>
        /// <param name="name"></param>
        public void Unlock(string name)
        {
            bool flag = false;
            bool ret = _lockList.TryGetValue(name, out flag);
            if (!ret)
            {
                // Unlocking a name that was never locked still stores an entry, so later lookups
                // find false instead of nothing.
                Add(name, false);
            }
            else
            {
                _lockList[name] = false;
            }
        }

        /// <summary>
        /// == GetLock ==
        /// ロックの状態を取得する。ロックされていたら、trueが存在するはず。
        /// ロックされていなかったら、存在しないか、falseはず。
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool GetLock(string name)
        {
            if (_lockList == null)
            {
                return false;
            }

            bool flag = false;
            try
            {
                // A missing name leaves flag at false. A null name makes TryGetValue throw
                // ArgumentNullException, which the general catch also turns into false.
                _lockList.TryGetValue(name, out flag);
            }
            catch (VAException)
            {
                throw;
            }
            catch (System.OutOfMemoryException exOME)
            {
                throw new VAOutOfMemoryException(exOME.Message, exOME);
            }
            catch (System.Exception)
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// Add
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool Add(string name, bool value)
        {
            if (_lockList == null)
            {
                return false;
            }

            bool ret = false;
            try
            {
                // Dictionary.Add throws on an existing key, but both callers reach here only after
                // TryGetValue found no entry.
                _lockList.Add(name, value);
            }
            catch (VAException)
            {
                throw;
            }
            catch (System.OutOfMemoryException exOME)
            {
                throw new VAOutOfMemoryException(exOME.Message, exOME);
            }
            catch (System.Exception)
            {
                ret = false;
            }

            return ret;
        }
    }
}
