// The native types the code names and no library here declares: markers that type its pointers, with no fields except where a value is passed by value.
namespace std
{
    /// <summary>
    /// These markers are empty, so sizeof of each is 1 and a value carries nothing. The iterators
    /// below that hold a private int are the only structs in this file with a field.
    /// </summary>
    internal struct _Any_tag { }
    internal struct _Atomic_uint { }
    internal struct _General_ptr_iterator_tag { }
    internal struct _Nil { }
    internal struct uint_ptr_holder { }
    internal struct wchar_allocator { }
    internal struct acu { }
    internal struct numpunct { }
    internal struct byte_vector_iterator { }
    internal struct byte_vector { }
    internal struct agt { }
    internal struct wstringstream { }
    internal struct bjb { }
    internal struct set_iterator_basic_string_char { }
    internal struct bki { }
    internal struct bkj { }
    internal struct bkk { }
    internal struct set_basic_string_char { }
    internal struct bko { }
    internal struct wstring_vector { }
    internal struct vector_recent_account_data { }
    internal struct bks { }
    internal struct bla { }
    internal struct blb { }
    internal struct blc { }
    internal struct tree_node_basic_string_char { }
    internal struct tree_base_basic_string_char { }
    internal struct less_basic_string_char { }
    internal struct wstring_allocator { }
    internal struct insert_result_basic_string_char { }
    internal struct wstring_reference { }
    internal struct pair_wchar_ptr { }
    /// <summary>
    /// Its one private int gives the struct 4 bytes, so passing it by value copies those 4 bytes.
    /// Int is also the width that free(int) and delete(int, uint) in the C runtime file give an
    /// address.
    /// </summary>
    internal struct wstring_const_iterator { private int pointer; }
    internal struct boc { }
    /// <summary>
    /// This has the same 4-byte layout as wstring_const_iterator but is a separate type. A value of
    /// one cannot be assigned to the other, even though their bytes match.
    /// </summary>
    internal struct wstring_mutable_iterator { private int pointer; }
    internal struct narrow_string_iterator { }
    internal struct wchar_sort_predicate { }
    /// <summary>
    /// This is also a single int, 4 bytes when passed by value. Its field has no constructor or
    /// member that sets it, so a default value holds 0.
    /// </summary>
    internal struct wchar_append_iterator { private int pointer; }
    internal struct bvt { }
    internal struct bvu { }
    internal struct nesting_depth_state { }
    internal struct eight_byte_block_owner { }
    internal struct bwb { }
    internal struct vector_submenu_const_iterator { }
    internal struct vector_submenu_iterator { }
    internal struct vector_submenu { }
    internal struct mapped_dword_const_iterator { }
    internal struct mapped_dword_iterator { }
    internal struct mapped_dword_vector { }
    internal struct dword_element_const_iterator { }
    internal struct dword_element_iterator { }
    internal struct dword_element_vector { }
    internal struct list_32byte_nodes { }
    internal struct bww { }
    internal struct dword_vector_map_iterator { }
    internal struct dword_vector_map_value { }
    internal struct dword_vector_map { }
    internal struct bxb { }
    internal struct string_hash_list_base { }
    internal struct dword_vector_map_node { }
    internal struct list_32byte_nodes_base { }
    internal struct bxj { }
    internal struct recent_account_iterator { }
    internal struct recent_account_vector_iterator { }
    internal struct bxu { }
    internal struct bxw { }
    internal struct string_hash_map { }
    internal struct string_hash_value { }
    internal struct string_hash_table { }
    internal struct array_208_bytes_iterator { }
    internal struct array_208_bytes { }
    internal struct string_hash_buckets { }
    internal struct string_hash_node { }
    internal struct byh { }
    internal struct string_hash_list { }
    internal struct byo { }
    internal struct string_hash_bucket_iterator { }
    internal struct narrow_string { }
    internal struct forward_iterator_tag { }
    internal struct input_iterator_tag { }
    internal struct wide_string_iterator { }
    internal struct basic_wstring { }
    internal struct kq { }
    /// <summary>
    /// memory_order numbers memory_order_relaxed = 0 through memory_order_seq_cst = 5 in declared
    /// order. The values are ordinals, not bits: acquire (2) | release (3) gives 3, which is
    /// release, not acq_rel (4).
    /// </summary>
    internal enum memory_order { memory_order_relaxed, memory_order_consume, memory_order_acquire, memory_order_release, memory_order_acq_rel, memory_order_seq_cst }
    internal struct pg { }
    internal struct pi { }
    internal struct signals2_ptr_map1_iter_b { }
    internal struct signals2_ptr_map2_iter_b { }
    internal struct signal_group_map1_iter_a { }
    internal struct pp { }
    internal struct signal_group_map2_iter_a { }
    internal struct pt { }
    internal struct signal_group_map1 { }
    internal struct signal_group_map2 { }
    internal struct tracked_object_iterator { }
    internal struct eka_wstring_iterator { }
    internal struct tracked_object_vector { }
    /// <summary>
    /// std.wstring, std.basic_wstring and eka.types.basic_string_wchar are three unrelated markers.
    /// Pointers among them convert only by explicit cast, and none of them has the members of
    /// System.String.
    /// </summary>
    internal struct wstring { }
    internal struct eka_wstring_vector { }
    internal struct eka_wstring_vector_iter_b { }
    internal struct eka_wstring_vector_iter_a { }
    /// <summary>
    /// duplicate_process_manager_ptr and kpm.DuplicateProcessManager are separate markers, so a
    /// pointer to one reaches the other only by an explicit cast.
    /// </summary>
    internal struct duplicate_process_manager_ptr { }
    internal struct signals2_ptr_map1 { }
    internal struct signals2_ptr_map2 { }
    internal struct signals2_ptr_map_base_a { }
    internal struct signals2_ptr_map_base_b { }
    internal struct signals2_ptr_map1_node { }
    internal struct signals2_ptr_map1_iter_a { }
    internal struct signals2_ptr_map2_node { }
    internal struct signals2_ptr_map2_iter_a { }
    internal struct int_uint_ptr_pair { }
    internal struct wl { }
    internal struct wm { }
    internal struct shared_ptr_list1_node { }
    internal struct signal_group_key { }
    internal struct shared_ptr_list2_node { }
    internal struct signals2_ptr_map2_value { }
    internal struct signal_group_map1_iter_b { }
    internal struct signal_group_map2_iter_b { }
    internal struct signal_group_map2_node { }
    internal struct signal_group_map1_node { }
    internal struct signal_group_map_base_a { }
    internal struct shared_ptr_list1 { }
    internal struct signal_group_map_base_b { }
    internal struct shared_ptr_list2 { }
    internal struct wstringbuf { }
    internal struct wstreambuf { }
    internal struct wios { }
    internal struct group_key_ref { }
    internal struct signals2_ptr_map1_value { }
    internal struct deque_file_find_ptr { }
    internal struct aat { }
    internal struct agz { }
    internal struct wchar_vector { }
    internal struct deque_base_file_find_ptr { }
    internal struct aho { }
    internal struct find_handle_holder { }
    internal struct ahr { }
    internal struct ahs { }
    internal struct unique_ptr_file_find { }
    internal struct eka_wide_string_buffer { }
    internal struct eka_wide_string_deleter { }
    internal struct wchar_equal_predicate { }
    internal struct _Iterator_base12 { }
}

namespace std.acw
{
    /// <summary>
    /// std.acw._Bxty and std.mv._Bxty share a short name but are two types. Code in namespace std
    /// must qualify them as acw._Bxty or mv._Bxty.
    /// </summary>
    internal struct _Bxty { }
}

namespace std.mv
{
    internal struct _Bxty { }
}
