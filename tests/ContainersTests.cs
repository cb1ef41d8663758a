/*
 * Calls Module1's container routines directly on memory laid out by hand in the x86 layout: a
 * vector of 32-byte eka wide strings, a vector of 64-byte key-value pairs, the signals2 auto
 * buffers of shared pointers and of variants, the weak-pointer variant, a string hash set with
 * per-bucket ranges, and a red-black set of narrow strings. Each test writes the fields at the
 * offsets the routine reads, makes the call, and checks the raw fields afterwards. The count
 * blocks made by Block let a test watch use and weak counts rise and fall as elements are copied
 * and destroyed.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xunit;

namespace Module1Tests
{
    public unsafe class ContainersTests
    {
        // A shared count block (+4 use, +8 weak) whose uses never reach 0 here.
        private static byte* Block(int uses, int weaks)
        {
            byte* block = Native.ZeroedBlock(12);
            *(int*)(block + 4) = uses;
            *(int*)(block + 8) = weaks;
            return block;
        }

        [Fact]
        public void FortyStringsThroughBothAppendsKeepEveryTextAndTidyFreesAll()
        {
            // The loop runs once through PushBackCopy and once through PushBack. In both modes the
            // test destroys its own source after each append, so an element must never depend on
            // the source's storage.
            foreach (bool copy in new[] { true, false })
            {
                // The vector is three words: +0 first, +4 last, +8 end of capacity, all null at
                // the start.
                byte* vector = Native.ZeroedBlock(12);
                var expected = new List<string>();
                int aliasAt = -1;
                for (int index = 0; index < 40; index++)
                {
                    bool full = *(int*)(vector + 4) == *(int*)(vector + 8);
                    // Once the vector is full and holds at least 8 elements, the next append takes
                    // element 3 of the vector itself as its source. Growth frees the old storage,
                    // so the append must take its copy before that happens or it reads freed
                    // memory.
                    bool alias = aliasAt < 0 && full && expected.Count >= 8;
                    aliasAt = alias ? index : aliasAt;
                    // Short and longer texts alternate, so both sizes of string go through the
                    // append.
                    byte* source = alias ? *(byte**)vector + 3 * 32 : (byte*)Native.EkaWideString(index % 2 == 0 ? "s" + index : "a longer text " + index);
                    expected.Add(alias ? expected[3] : Native.ReadEkaWideString(source));
                    if (copy)
                        Module1.PushBackCopy((std.eka_wstring_vector*)vector, (eka.types.basic_string_wchar*)source);
                    else
                        Module1.PushBack((std.eka_wstring_vector*)vector, (eka.types.basic_string_wchar*)source);
                    // An aliased source belongs to the vector, so the test must not destroy it.
                    if (!alias)
                        Module1.DestroyEkaString((eka.types.basic_string_wchar*)source, 1u);
                }
                Assert.Equal(expected[3], expected[aliasAt]);
                // 40 elements of 32 bytes each come to 1280 bytes between first and last.
                Assert.Equal(40 * 32, *(int*)(vector + 4) - *(int*)vector);
                for (int index = 0; index < 40; index++)
                    Assert.Equal(expected[index], Native.ReadEkaWideString(*(byte**)vector + index * 32));
                Module1.TidyStringVector((std.eka_wstring_vector*)vector);
                // Tidy destroys every element, frees the storage and sets all three pointers back
                // to null.
                Assert.Equal(new[] { 0, 0, 0 }, new[] { *(int*)vector, *(int*)(vector + 4), *(int*)(vector + 8) });
                Marshal.FreeHGlobal((System.IntPtr)vector);
            }
        }

        [Fact]
        public void InsertPastTheCapacityGrowsAndKeepsTheOldElements()
        {
            // The vector is +0 first, +4 last, +8 end, over 128 bytes, which is two 64-byte pairs.
            // Last equals end, so any insert has to grow the storage.
            byte* vector = Native.ZeroedBlock(16);
            byte* first = Native.ZeroedBlock(128);
            for (int index = 0; index < 128; index++)
                first[index] = (byte)index;
            *(byte**)vector = first;
            *(byte**)(vector + 4) = *(byte**)(vector + 8) = first + 128;
            byte* value = Native.ZeroedBlock(64);
            for (int index = 0; index < 64; index++)
                value[index] = 0x5A;
            // The copy inserter is a pointer to the value's pointer; the count asks for 3 copies
            // of that one 64-byte value.
            Module1.AppendKeyValuePairs((eka.types.vector_key_value_pair*)vector, (eka.vector_detail.inserter_copy_key_value_pair*)&value, 3u);
            first = *(byte**)vector;
            // 2 old pairs plus 3 new ones make 5 pairs, 320 bytes.
            Assert.Equal(5 * 64, *(int*)(vector + 4) - (int)first);
            Assert.True(*(int*)(vector + 8) - (int)first >= 5 * 64);
            // The first 128 bytes keep their 0 to 127 pattern through the move, and the 192 new
            // bytes are all 0x5A.
            for (int index = 0; index < 320; index++)
                Assert.Equal(index < 128 ? (byte)index : (byte)0x5A, first[index]);
            Module1.free(first);
        }

        [Fact]
        public void SignalsBufferTakesTwelvePastItsInlineSlotsAndReleasesThemAll()
        {
            // +0 ten inline 8-byte slots, +80 capacity, +84 storage, +88 size.
            byte* buffer = Native.ZeroedBlock(92);
            *(int*)(buffer + 80) = 10;
            *(byte**)(buffer + 84) = buffer;
            var blocks = new List<nint>();
            for (int index = 0; index < 12; index++)
            {
                // A shared_ptr is two words: +0 the object, +4 its count block.
                long shared = 0;
                *(int*)&shared = 0x1000 + index;
                blocks.Add((nint)Block(1, 1));
                *((int*)&shared + 1) = (int)blocks[index];
                // Each push copies the shared pointer into the buffer, which adds one use to its
                // block.
                Module1.PushBack((boost.signals2.detail.auto_buffer_shared_ptr*)buffer, (boost.shared_ptr_void*)&shared);
            }
            // At the eleventh push the elements left the ten inline slots for heap storage; the
            // buffer then reports capacity 40 and size 12.
            Assert.Equal(new[] { 40, 12 }, new[] { *(int*)(buffer + 80), *(int*)(buffer + 88) });
            byte* storage = *(byte**)(buffer + 84);
            for (int index = 0; index < 12; index++)
            {
                Assert.Equal(new[] { 0x1000 + index, (int)blocks[index] }, new[] { *(int*)(storage + index * 8), *(int*)(storage + index * 8 + 4) });
                // Each use count is 2: one from Block plus the copy held in the buffer.
                Assert.Equal(2, *(int*)(blocks[index] + 4));
            }
            // Destroying the buffer drops every copy, so each use count falls back to 1.
            Module1.DestroyAutoBuffer((boost.signals2.detail.auto_buffer_shared_ptr*)buffer, null);
            foreach (nint block in blocks)
                Assert.Equal(1, *(int*)(block + 4));
        }

        [Fact]
        public void VariantBufferCopiesEachAlternativeAsItGrows()
        {
            // +0 ten inline 12-byte variants, +120 capacity, +124 storage, +128 size.
            byte* buffer = Native.ZeroedBlock(132);
            *(int*)(buffer + 120) = 10;
            *(byte**)(buffer + 124) = buffer;
            // One count block is shared by all eleven shared_ptr variants.
            byte* block = Block(1, 1);
            byte* variant = Native.ZeroedBlock(12);
            for (int index = 0; index < 12; index++)
            {
                // A shared_ptr<void>, the last a foreign pointer kept in backup storage (-2 is 1).
                *(int*)variant = index < 11 ? 0 : -2;
                *(int*)(variant + 4) = 0x2000 + index;
                *(int*)(variant + 8) = index < 11 ? (int)block : 77;
                Module1.PushBack((boost.signals2.detail.auto_buffer_shared_variant*)buffer, (boost.void_shared_ptr_variant*)variant);
            }
            byte* storage = *(byte**)(buffer + 124);
            Assert.Equal(new[] { 40, 12 }, new[] { *(int*)(buffer + 120), *(int*)(buffer + 128) });
            // The use count is 1 plus the 11 copies held in the buffer.
            Assert.Equal(12, *(int*)(block + 4));
            // The twelfth variant starts at 11 × 12 = 132. Its which word reads 1, not -2: the
            // copy keeps the foreign pointer as alternative 1 in the plain form.
            Assert.Equal(new[] { 1, 0x2000 + 11, 77 }, new[] { *(int*)(storage + 132), *(int*)(storage + 136), *(int*)(storage + 140) });
            // Variant 10, at 10 × 12 = 120, still holds the shared pointer alternative and its
            // block.
            Assert.Equal(new[] { 0, 0x2000 + 10, (int)block }, new[] { *(int*)(storage + 120), *(int*)(storage + 124), *(int*)(storage + 128) });
            Module1.DestroyVariantBuffer((boost.signals2.detail.auto_buffer_shared_variant*)buffer, null);
            // Destruction drops all 11 copies, leaving the block's single use.
            Assert.Equal(1, *(int*)(block + 4));
        }

        [Fact]
        public void TrackedVariantDestroysAndCopiesEachAlternative()
        {
            // One use and four weak references, so the destroys below can take weak references
            // away without the block reaching zero.
            byte* block = Block(1, 4);
            byte* variant = Native.ZeroedBlock(12);
            *(int*)(variant + 8) = (int)block;
            // Across the four tags the destroys bring the weak count from 4 down to 1, and none of
            // them changes the use count.
            foreach (int which in new[] { 0, 1, -1, 2 })
            {
                *(int*)variant = which;
                Module1.DestroyWeakVariant((boost.void_weak_ptr_variant*)variant, null);
            }
            Assert.Equal(new[] { 1, 1 }, new[] { *(int*)(block + 4), *(int*)(block + 8) });

            // A copy holds one more weak reference; expired follows the use count.
            byte* copy = Native.ZeroedBlock(12);
            // The copy target is +4 of a 12-byte variant, which leaves +0 free for its which word.
            // copy_into receives a pointer to that address.
            void* target = copy + 4;
            *(int*)variant = 1;
            Module1.CopyWeakVariantValue((boost.void_weak_ptr_variant*)variant, (boost.detail.variant.copy_into*)&target);
            // The copy's second word holds the block, and the weak count is 1 + 1 for the new
            // copy.
            Assert.Equal(new[] { (int)block, 2 }, new[] { *(int*)(copy + 8), *(int*)(block + 8) });
            // Expiry follows the block's use count: 1 is live, 0 is expired. A null block pointer
            // also counts as expired.
            Assert.False(Module1.IsTrackedObjectExpired((boost.void_weak_ptr_variant*)variant, null));
            *(int*)(block + 4) = 0;
            Assert.True(Module1.IsTrackedObjectExpired((boost.void_weak_ptr_variant*)variant, null));
            *(int*)(variant + 8) = 0;
            Assert.True(Module1.IsTrackedObjectExpired((boost.void_weak_ptr_variant*)variant, null));
        }

        [Fact]
        public void CheckGrowPastTheMaximumLoadRehashesEightBucketsIntoSixtyFour()
        {
            // The set is +0 max load factor (1.0), +4 list head, +8 size, +12 and +16 begin and
            // end of the bucket array, +24 mask, +28 bucket count.
            byte* set = Native.ZeroedBlock(32);
            *(float*)set = 1.0f;
            // The head is a sentinel node whose next and prev both point at itself.
            byte* head = Native.ZeroedBlock(72);
            *(byte**)head = *(byte**)(head + 4) = head;
            *(byte**)(set + 4) = head;
            Module1.InitBuckets((std.string_hash_table*)set, 8u);
            var nodes = new List<int>();
            for (int index = 0; index < 20; index++)
            {
                // A node is +0 next, +4 prev, +8 its key; each new node is linked in at the tail,
                // just before the head.
                byte* node = Native.ZeroedBlock(72);
                Native.EkaWideStringAt(node + 8, "k" + index);
                *(byte**)node = head;
                *(byte**)(node + 4) = *(byte**)(head + 4);
                **(byte***)(head + 4) = node;
                *(byte**)(head + 4) = node;
                *(int*)(set + 8) += 1;
                nodes.Add((int)node);
            }
            // The 20 nodes are spread over 8 buckets, far past the load factor of 1.0, so
            // CheckGrow has to rehash.
            Module1.ReinsertNodes((std.string_hash_table*)set);
            Module1.CheckGrow((std.string_hash_table*)set);
            // After CheckGrow there are 64 buckets and mask 63, and each bucket has an 8-byte
            // [first, last] pair, 512 bytes in all.
            Assert.Equal(new[] { 64, 63, 128 * 4 }, new[] { *(int*)(set + 28), *(int*)(set + 24), *(int*)(set + 16) - *(int*)(set + 12) });
            // Every bucket's [first, last] run holds just its own keys; together they hold all 20.
            var found = new List<int>();
            for (uint bucket = 0u; bucket < 64u; bucket++)
            {
                nint* range = (nint*)(*(nint*)(set + 12) + (nint)(bucket * 8u));
                // The walk goes from the bucket's first node to its last; an empty bucket's first
                // is the head, so its loop body never runs.
                for (nint current = range[0]; current != (nint)head; current = *(nint*)current)
                {
                    // A node's bucket is its key's hash masked with 63.
                    Assert.Equal(bucket, Module1.HashString((eka.types.basic_string_wchar*)(current + 8)) & 63u);
                    found.Add((int)current);
                    if (current == range[1])
                        break;
                }
            }
            found.Sort();
            nodes.Sort();
            Assert.Equal(nodes, found);
            Module1.DestroyHashSet((std.string_hash_table*)set);
            Marshal.FreeHGlobal((System.IntPtr)set);
        }

        /// <summary>
        /// Checks the red-black rules while collecting the keys in order. A node is +0 left, +8
        /// right, +12 colour (1 black, 0 red), +13 nil flag, +16 key.
        /// </summary>
        private static int BlackHeight(byte* node, List<string> inOrder)
        {
            // A nil leaf counts as one black node.
            if (node[13] != 0)
                return 1;
            byte* left = *(byte**)node, right = *(byte**)(node + 8);
            // A red node may not have a red child.
            Assert.False(node[12] == 0 && (left[12] == 0 || right[12] == 0));
            int height = BlackHeight(left, inOrder);
            inOrder.Add(Native.ReadEkaNarrowString(node + 16));
            // Both subtrees must have the same black height.
            Assert.Equal(height, BlackHeight(right, inOrder));
            // A black node adds 1 to the height and a red one adds 0.
            return height + node[12];
        }

        [Fact]
        public void SetInsertKeepsOrderBalanceAndRejectsDuplicates()
        {
            // The set is +0 its head node, +4 its size.
            byte* set = Native.ZeroedBlock(8);
            Module1.Construct((std.tree_base_basic_string_char*)set, null);
            byte* text = Native.ZeroedBlock(32);
            // The insert result is +0 the node, +4 the inserted flag.
            long result = 0;
            var seen = new HashSet<string>();
            // 7 and 24 share no factor, so index × 7 % 24 visits each of 0 to 23 once (0, 7, 14,
            // 21, 4, ...). The last 6 keys, k00 to k04, repeat keys already inserted.
            for (int index = 0; index < 30; index++)
            {
                // 24 keys in a scattered order, then 6 of them again.
                string key = "k" + (index < 24 ? index * 7 % 24 : index % 5).ToString("00");
                Module1.InsertUniqueString((std.set_basic_string_char*)set, (std.insert_result_basic_string_char*)&result, Native.EkaNarrowStringAt(text, key));
                byte* node = *(byte**)&result;
                Assert.Equal(key, Native.ReadEkaNarrowString(node + 16));
                // The flag is set only for a new key; a duplicate returns the node that already
                // holds it.
                Assert.Equal(seen.Add(key), ((byte*)&result)[4] != 0);
            }
            // The size counts only the 24 distinct keys.
            Assert.Equal(24, *(int*)(set + 4));
            byte* head = *(byte**)set;
            var inOrder = new List<string>();
            // The root is the head's +4 word.
            byte* root = *(byte**)(head + 4);
            // The root is black.
            Assert.Equal(1, root[12]);
            BlackHeight(root, inOrder);
            for (int index = 0; index < 24; index++)
                Assert.Equal("k" + index.ToString("00"), inOrder[index]);
            Assert.Equal(24, inOrder.Count);
            // Frees every node under the root, then the head node.
            Module1.EraseSubtree((std.set_basic_string_char*)set, (std.tree_node_basic_string_char*)root);
            Module1.FreeSentinel((std.tree_base_basic_string_char*)set);
        }
    }
}
