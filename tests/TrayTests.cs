/*
 * Tests the tray menu, icon and vector helpers. Menu builds a popup menu in a zeroed 44-byte block
 * with two enabled items, a separator and a disabled item. Other tests set Module1 static fields
 * and restore them in finally blocks, so that later tests see the defaults again. NotificationArea
 * is read as a dictionary keyed by 0 and the icon's address. The vector tests count elements from
 * the distance between the begin pointer at +0 and the end pointer at +4.
 */
using System.Collections.Generic;
using Xunit;

namespace Module1Tests
{
    public unsafe class TrayTests
    {
        private static kpm.ui.tray.Submenu* Menu()
        {
            kpm.ui.tray.PopupMenu* menu = (kpm.ui.tray.PopupMenu*)Native.ZeroedBlock(44);
            Module1.ConstructPopupMenu(menu, null);
            fixed (char* open = "Open", exit = "Exit", off = "Off")
            {
                Module1.AddItem((kpm.ui.tray.Submenu*)menu, 10u, open, true);
                Module1.AddItem((kpm.ui.tray.Submenu*)menu, 11u, exit, true);
                Module1.AddSeparator((kpm.ui.tray.Submenu*)menu);
                Module1.AddItem((kpm.ui.tray.Submenu*)menu, 12u, off, false);
            }
            return (kpm.ui.tray.Submenu*)menu;
        }

        [Fact]
        public void PopupMenuHoldsItsEntriesInOrder()
        {
            // The stand-in's record of the menu: each item's flags, command id and text.
            List<(uint Flags, uint Id, string Text)> items = Module1.HandleObject<List<(uint Flags, uint Id, string Text)>>((void*)*(int*)Menu());
            // Enabled items carry flags 0. The separator is 0x800 with no id or text, and the
            // disabled item is 1.
            Assert.Equal(new[] { (0u, 10u, "Open"), (0u, 11u, "Exit"), (0x800u, 0u, null), (1u, 0u, "Off") }, items);
        }

        [Fact]
        public void ShowPopupMenuReturnsTheChosenCommand()
        {
            kpm.ui.tray.PopupMenu* menu = (kpm.ui.tray.PopupMenu*)Menu();
            try
            {
                // Sets the command the next ShowPopupMenu call returns, where 0 means nothing was
                // chosen.
                Module1.ChosenMenuCommand = 11u;
                Assert.Equal(11u, Module1.ShowPopupMenu(menu, 5, 5, null));
                Module1.ChosenMenuCommand = 0u;
                Assert.Equal(0u, Module1.ShowPopupMenu(menu, 5, 5, null));
            }
            finally
            {
                // Reset so that later tests start from no choice.
                Module1.ChosenMenuCommand = 0u;
            }
        }

        [Fact]
        public void IconSizeFollowsDpiAndTheSmallFlag()
        {
            kpm.ui.tray.TrayIcon* icon = (kpm.ui.tray.TrayIcon*)Native.ZeroedBlock(88);
            try
            {
                // A zeroed icon at the default DPI gives 16. Setting the flag at +85 gives 13, and
                // DPI 120 with the flag set gives 32.
                Assert.Equal(16, Module1.GetIconSize(icon));
                *((byte*)icon + 85) = 1;
                Assert.Equal(13, Module1.GetIconSize(icon));
                Module1.ScreenLogicalDpi = 120;
                Assert.Equal(32, Module1.GetIconSize(icon));
            }
            finally
            {
                Module1.ScreenLogicalDpi = 96;
            }
        }

        [Fact]
        public void UpdateIconRefreshesOnlyWithTheFlag()
        {
            byte* icon = Native.ZeroedBlock(88);
            (int, uint) key = (0, (uint)icon);
            *(int*)(icon + 80) = 0x1234;
            *(icon + 84) = 1;
            // The handle at +80 is published only while the flag at +84 is set.
            Module1.UpdateIcon((kpm.ui.tray.TrayIcon*)icon);
            Assert.Equal(0x1234, Module1.NotificationArea[key]);
            *(int*)(icon + 80) = 0x5678;
            *(icon + 84) = 0;
            // With the flag cleared the new handle is not published, and the old entry stays.
            Module1.UpdateIcon((kpm.ui.tray.TrayIcon*)icon);
            Assert.Equal(0x1234, Module1.NotificationArea[key]);
            *(icon + 84) = 1;
            Module1.UpdateIcon((kpm.ui.tray.TrayIcon*)icon);
            Assert.Equal(0x5678, Module1.NotificationArea[key]);
        }

        [Fact]
        public void SubmenuVectorGrowsAndCopiesFromItself()
        {
            std.vector_submenu* vector = (std.vector_submenu*)Native.ZeroedBlock(12);
            kpm.ui.tray.Submenu* submenu = (kpm.ui.tray.Submenu*)Native.ZeroedBlock(44);
            for (int handle = 1; handle <= 3; handle++)
            {
                // The same block is built again on each pass, and PushBack copies it, so the
                // elements keep the handles 1, 2 and 3.
                Module1.ConstructSubmenu(submenu, handle, null);
                Module1.PushBack(vector, submenu);
            }
            // An element of the vector itself, while the vector grows under it.
            Module1.PushBack(vector, (kpm.ui.tray.Submenu*)*(int*)vector);
            int* first = *(int**)vector;
            Assert.Equal(4 * 44, *((int*)vector + 1) - (int)first);
            // Each element is 44 bytes, so the ints at 0, 11, 22 and 33 are the handles of the
            // four elements.
            Assert.Equal(new[] { 1, 2, 3, 1 }, new[] { first[0], first[11], first[22], first[33] });
            Module1.Tidy(vector);
            // Tidy frees the storage and zeroes the begin pointer.
            Assert.Equal(0, *(int*)vector);
        }

        [Fact]
        public void StringVectorGrowsWithCopies()
        {
            std.wstring_vector* vector = (std.wstring_vector*)Native.ZeroedBlock(12);
            std.wstring* text = Native.StdWideString("ab");
            for (int count = 0; count < 3; count++)
            {
                Module1.PushBack(vector, text);
            }
            byte* first = *(byte**)vector;
            // Three 24-byte elements, each a separate copy of the same "ab".
            Assert.Equal(3 * 24, *((int*)vector + 1) - (int)first);
            for (int index = 0; index < 3; index++)
            {
                Assert.Equal("ab", Native.ReadStdWideString(first + index * 24));
            }
        }
    }
}
