/*
 * Tests several collection types: LruCache eviction by count and by data size, the order and
 * content of ObservableCollection's changing and changed events, linking and unlinking in
 * BinaryNode chains, and several list helpers. Each test drives one type through a short sequence
 * and then checks its state or a recorded log.
 */
using System;
using System.Collections.Generic;
using PeltaRia.Collections;
using Xunit;

namespace Torrevan.Tests
{
    public class CollectionTests
    {
        // The least recently used (updated or read) entry goes first when the count passes Capacity.
        [Fact]
        public void LruCacheEvictsTheOldestEntry()
        {
            var cache = new LruCache<char, int> { Capacity = 2 };
            cache.Update('a', 1);
            cache.Update('b', 2);
            cache.Update('a', 3); // 'a' becomes the newest
            // Adding 'c' brings the count to three, past Capacity 2, so 'b', now the oldest, is
            // evicted.
            cache.Update('c', 4);
            Assert.False(cache.Contains('b'));
            Assert.Equal(3, cache['a']); // read, 'a' becomes the newest again
            // Lowering Capacity evicts at once. 'a' was just read, so 'c' is the oldest and goes.
            cache.Capacity = 1;
            Assert.False(cache.Contains('c'));
            Assert.True(cache.Contains('a'));
        }

        [Fact]
        public void LruCacheEvictsByDataSize()
        {
            var cache = new LruCache<string, string> { DataSizeCalculator = s => s.Length, DataSizeCapacity = 5 };
            cache.Update("1", "abc");
            cache.Update("2", "de");
            // Sizes 3 + 2 + 1 = 6 exceed DataSizeCapacity 5, so the oldest entry "1" goes, leaving
            // 2 + 1 = 3.
            cache.Update("3", "f");
            Assert.False(cache.Contains("1"));
            Assert.Equal(3, cache.DataSize);
            cache.Remove("2");
            // Removing "2" subtracts its size: 3 - 2 = 1.
            Assert.Equal(1, cache.DataSize);
            cache.DataSizeCalculator = s => -1;
            // A negative size from the calculator is refused with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => cache.Update("4", "g"));
        }

        [Fact]
        public void ObservableCollectionRaisesChangingThenChanged()
        {
            var collection = new ObservableCollection<string>();
            var log = new List<string>();
            // Each changing entry records the action, index, old item, new item and the count
            // before the change. For example, "before Set0ab1" is a Set at index 0 from a to b
            // with one item present.
            collection.CollectionChanging += (s, e) => log.Add("before " + e.Action + e.Index + e.OldItem + e.NewItem + collection.Count);
            collection.CollectionChanged += (s, e) => log.Add("after " + e.Action + collection.Count);
            collection.Add("a");
            collection[0] = "b";
            // Removing an item that is not present raises neither event, so it adds nothing to the
            // log.
            collection.Remove("x");
            collection.Remove("b");
            collection.Add("c");
            // Clear reports index 0 and no items, with the count at 1 before the change and 0
            // after it.
            collection.Clear();
            Assert.Equal(new[] {
                "before Insert0a0", "after Insert1",
                "before Set0ab1", "after Set1",
                "before Remove0b1", "after Remove0",
                "before Insert0c0", "after Insert1",
                "before Clear01", "after Clear0" }, log);
        }

        [Fact]
        public void BinaryNodeLinksAndUnlinks()
        {
            BinaryNode<string> a = new BinaryNode<string> { Value = "a" }, b = new BinaryNode<string> { Value = "b" },
                c = new BinaryNode<string> { Value = "c" };
            b.Link(a);
            // Link places the calling node right after its argument, so c goes after a and pushes
            // b, a's former Next, behind c.
            c.Link(a); // hung between a and b
            var values = new List<string>();
            a.ForEach(values.Add);
            Assert.Equal(new[] { "a", "c", "b" }, values);
            Assert.Same(b, a.Find(v => v == "b"));
            Assert.Null(c.Find(v => v == "a")); // only forward

            c.Unlink();
            // Unlink joins c's two neighbours to each other and clears c's own links.
            Assert.Same(b, a.Next);
            Assert.Same(a, b.Previous);
            Assert.True(c.Previous == null && c.Next == null);

            Assert.Throws<InvalidOperationException>(() => c.Previous = a); // a's Next is taken
            Assert.Throws<InvalidOperationException>(() => c.Next = b);     // b's Previous is taken
            Assert.Throws<ArgumentException>(() => a.Link(a));
        }

        [Fact]
        public void ListHelpers()
        {
            var items = new List<int> { 1, 2, 3, 4 };
            Assert.Equal(2, CollectionUtil.Count(items, i => i % 2 == 0));
            Assert.True(CollectionUtil.Contains(items, i => i == 3));
            Assert.Equal(new[] { 2, 4 }, CollectionUtil.FindAll(items, i => i % 2 == 0));
            var visited = new List<int>();
            LightweightListUtil.ReversedForEach(items, visited.Add);
            Assert.Equal(new[] { 4, 3, 2, 1 }, visited);
            Assert.Equal(new[] { 4, 3, 2 }, ListUtil.GetIndexesLast(2, 3));

            var removed = new List<int>();
            // Trim moves every odd item out of items and into removed; 3 is recorded before 1
            // because the list is visited from its end.
            ListUtil.Trim(removed, items, i => i % 2 == 1);
            Assert.Equal(new[] { 2, 4 }, items);
            Assert.Equal(new[] { 3, 1 }, removed); // scanned from the end
        }
    }
}
