using System.Collections.Generic;
using EllaVanLib;
using System;

namespace FSCRLib.EventAnalysis
{

    /// <summary>
    /// Потоконебезопасная структура данных. 
    /// Несмотря на то, что класс является шаблонным, необходимо обеспечить, чтобы в качестве T подходил string, так как в противном случае он не будет работать.
    /// </summary>
    /// <typeparam name="T">Тип ключа (должны поддерживаться стандартные операторы сравнения для данного типа)</typeparam>
    /// <typeparam name="K">Тип значения</typeparam>
    public class HashedBuffer<T,K>
    {
        /// <summary>
        /// Хранилище записей
        /// </summary>
        protected HashedQueue<T, K> queue;

        /// <summary>
        /// Размер хранилища
        /// </summary>
        protected int maxBufferSize;

        /// <summary>
        /// Конструктор для создания буфера. При наполнении буфера до предельного размера, более старые записи отбрасываются.
        /// </summary>
        /// <param name="maxBufferSize">Максимально допустимый размер буфера</param>
        public HashedBuffer(int maxBufferSize)
        {
            // Starts empty, and nothing in this class reassigns maxBufferSize afterwards.
            this.maxBufferSize = maxBufferSize;
            queue = new HashedQueue<T, K>();
        }

        /// <summary>
        /// Конструктор для создания буфера. При наполнении буфера до предельного размера, более старые записи отбрасываются. В качестве аргумента принимает методы сравнения ключей.
        /// </summary>
        /// <param name="maxBufferSize">Максимально допустимый размер буфера</param>
        /// <param name="comparer"></param>
        public HashedBuffer(int maxBufferSize, IEqualityComparer<T> comparer)
        {
            this.maxBufferSize = maxBufferSize;
            // The comparer decides when two keys count as the same, which governs both replacement
            // and the full-buffer check in Push and Set.
            queue = new HashedQueue<T, K>(comparer);
        }

        /// <summary>
        /// Добавление записи в буфер. Ключи должны быть уникальными, однако лучше сначала проверить наличие записи (Contains), либо воспользоваться методом Set.
        /// 
        /// При добавлении записи необходимо учитывать переполнение буфера. При реализации следует учитывать, 
        /// что вызывающему коду может быть достаточно знания последней записи для реализации какого-либо условия, 
        /// поэтому метод должен отбрасывать записей так, чтобы не возникало случая, когда записи удалены, а последней записи нет (иначе GetLast(1) не будет работать).
        /// </summary>
        /// <param name="key">Ключ для добавляемой записи</param>
        /// <param name="value">Значение для добавляемой записи</param>
        public void Push(T key, K value)
        {
            // Eviction happens only when the key is new and the buffer is full. Replacing an
            // existing key never drops entries. Trimming to MaxSize - 1 leaves room, so the newest
            // entry always survives. Example: with MaxSize 3 holding A, B, C, Push(D) removes A
            // and leaves B, C, D.
            if (!queue.Contains(key) && queue.Count == maxBufferSize)
                DumpCount(maxBufferSize - 1);
            queue.Set(key, value);
        }

        /// <summary>
        /// Добавление записей в список. Запись с уже существующим ключом заменяется.
        /// При попытке добавить запись в полный буфер, возникнет исключение.
        /// </summary>
        /// <param name="key">Ключ для добавляемой записи</param>
        /// <param name="value">Значение для добавляемой записи</param>
        public void Set(T key, K value)
        {
            // Unlike Push, a new key in a full buffer throws instead of evicting. Updating an
            // existing key is still allowed at full size.
            if (!queue.Contains(key) && queue.Count == MaxSize)
            {
                throw new ArgumentException(string.Format(StringDecoder.DecodeString(1412861124), queue.Count, MaxSize));
            }
            queue.Set(key, value);
        }

        /// <summary>
        /// Удаление записи из буфера
        /// </summary>
        /// <param name="key">Ключ удаляемой записи</param>
        public void Remove(T key)
        {
            queue.Remove(key);
        }

        /// <summary>
        /// Отбрасывание первых записей до достижения размера буфера равного указанному
        /// </summary>
        /// <param name="maxBufferSize">Размер, до которого необходимо уменьшить буфер</param>
        private void DumpCount(int maxBufferSize)
        {
            // Removes from the front, as given by GetFirst, until Count is at most the argument,
            // which shadows the field. An argument of 0 empties the queue.
            while (queue.Count > maxBufferSize)
                queue.Remove(queue.GetFirst());
        }

        /// <summary>
        /// Метод узнает, содержит ли хранилище запись с указанным ключом.
        /// </summary>
        /// <param name="key">Ключ записи</param>
        /// <returns>Признак наличия записи в буфере</returns>
        public bool Contains(T key)
        {
            return queue.Contains(key);
        }

        /// <summary>
        /// Запись из буфера по ключу
        /// </summary>
        /// <param name="key">Ключ записи</param>
        /// <returns>Значение записи из буфера</returns>
        public K Get(T key)
        {
            return queue.Get(key);
        }

        /// <summary>
        /// Ключ записи с указанным индексом
        /// </summary>
        /// <param name="index">Индекс записи для поиска</param>
        /// <returns>Ключ записи</returns>
        public T GetKeyAt(int index)
        {
            return queue.GetKeyAt(index);
        }

        /// <summary>
        /// Первая запись в буфере (чаще всего есть более легкий способ ее получить, читайте выше)
        /// </summary>
        /// <returns>Ключ первой записи</returns>
        public T GetFirst()
        {
            return queue.GetFirst();
        }

        /// <summary>
        /// Ключ последней записи в буфере.
        /// </summary>
        /// <param name="i">Не используется</param>
        /// <returns>Ключ последней записи</returns>
        public T GetLast(int i)
        {
            // The argument is ignored; this always returns the single last key.
            return queue.GetLast();         
        }


        /// <summary>
        /// Размер буфера
        /// </summary>
        public int Size
        {
            get { return queue.Count; }
        }

        /// <summary>
        /// Максимально допустимый размер буфера
        /// </summary>
        public int MaxSize
        {
            get { return maxBufferSize; }
        }

        /// <summary>
        /// Список ключей, содержащихся в буфере
        /// </summary>
        public IEnumerable<T> GetBuffer()
        {
            return queue.GetKeys();
        }

        /// <summary>
        /// Удаление всех записей из буфера
        /// </summary>
        public void Clear()
        {
            queue.Clear();
        }
    }
}
