// The native types the code names and no library here declares: markers that type its pointers, with no fields except where a value is passed by value.
namespace boost
{
    /// <summary>
    /// Each marker here is an empty struct, so C# gives it a size of 1. Adding n to a pointer of
    /// one of these types therefore moves n bytes. Offsets elsewhere are added after a cast to
    /// nint, which also counts in bytes, so both forms land on the same address.
    /// </summary>
    internal struct scoped_ptr_messaging { }
    internal struct escaped_list_separator_wchar { }
    internal struct bjm { }
    internal struct bjn { }
    internal struct bjo { }
    internal struct bjp { }
    internal struct tokenizer_escaped_list { }
    internal struct token_iterator_escaped_list { }
    internal struct bkb { }
    internal struct shared_ptr_localizer { }
    internal struct iterator_range_wchar { }
    internal struct finder_function { }
    internal struct iterator_range_wstring { }
    internal struct byv { }
    internal struct byw { }
    internal struct byx { }
    /// <summary>
    /// The nested has_fallback_type_ is its own type, distinct from
    /// void_weak_ptr_variant.has_fallback_type_ below. Outside this struct it can only be named
    /// through void_shared_ptr_variant, because the short name alone does not resolve in namespace
    /// boost.
    /// </summary>
    internal struct void_shared_ptr_variant
    {
        internal struct has_fallback_type_ { }
    }
    /// <summary>
    /// This has_fallback_type_ is a separate type from the one above, so a pointer to one converts
    /// to a pointer to the other only by an explicit cast.
    /// </summary>
    internal struct void_weak_ptr_variant
    {
        internal struct has_fallback_type_ { }
    }
    internal struct weak_ptr_trackable { }
    internal struct shared_ptr_void { }
    internal struct weak_ptr_void { }
    internal struct weak_ptr_connection_body { }
    internal struct rd { }
    internal struct rh { }
    internal struct ri { }
    internal struct uz { }
    internal struct vb { }
    internal struct vf { }
    internal struct vh { }
    internal struct vp { }
    /// <summary>
    /// false_type and true_type are two unrelated empty structs with no value inside to read. A
    /// pointer to either converts to a pointer to boost.mpl.false_ or boost.mpl.true_ only by an
    /// explicit cast.
    /// </summary>
    internal struct false_type { }
    internal struct wb { }
    internal struct wd { }
    internal struct we { }
    internal struct wh { }
    internal struct wk { }
    internal struct shared_ptr_connection_body1 { }
    internal struct shared_ptr_connection_body2 { }
    internal struct xa { }
    internal struct shared_ptr_signals2_tj { }
    internal struct shared_ptr_signals2_tg { }
    internal struct true_type { }
    internal struct yi { }
    internal struct yj { }
    internal struct yl { }
    internal struct ym { }
}

namespace boost._bi
{
    internal struct ago { }
    internal struct agp { }
    internal struct bvc { }
    internal struct bwt { }
    internal struct bwu { }
}

namespace boost.algorithm
{
    internal struct split_iterator_wstring { }
}

namespace boost.algorithm.detail
{
    internal struct is_any_of_wchar { }
    internal struct token_finder_any_of { }
    internal struct find_iterator_base_wstring { }
    internal struct const_formatter_wchar { }
    internal struct first_finder_wchar { }
}

namespace boost.detail
{
    internal struct aab { }
    internal struct sp_counted_impl_mapped_view { }
    internal struct aad { }
    internal struct aae { }
    internal struct sp_counted_impl_invocation_state_uw { }
    internal struct sp_counted_impl_invocation_state_uv { }
    internal struct aai { }
    internal struct aaj { }
    internal struct aao { }
    internal struct aap { }
    internal struct sp_counted_impl_signal_mutex { }
    internal struct sp_counted_impl_signal_impl_uv { }
    internal struct sp_counted_impl_signal_impl_uw { }
    internal struct sp_counted_impl_localizer { }
    internal struct bmv { }
    internal struct shared_count { }
    internal struct sp_counted_impl_grouped_list_vr { }
    internal struct sp_counted_impl_grouped_list_vl { }
    internal struct sp_counted_impl_process_guard { }
}

namespace boost.detail.function
{
    internal struct function_buffer { }
}

namespace boost.detail.variant
{
    internal struct apply_visitor_unrolled { }
    internal struct copy_into { }
    internal struct destroyer { }
    internal struct invoke_expired_visitor { }
    internal struct invoke_lock_visitor { }
    internal struct shared_variant_step { }
    internal struct weak_variant_step { }
    internal struct weak_variant_end_step { }
}

namespace boost.iterators
{
    internal struct transform_split_iterator { }
}

namespace boost.mpl
{
    internal struct next_which { }
    internal struct false_ { }
    internal struct true_ { }
    internal struct first_which { }
}

namespace boost.multi_index.detail
{
    internal struct scope_guard_impl_base { }
}

namespace boost.range_detail
{
    internal struct bvy { }
}

namespace boost.signals2
{
    internal struct connection { }
    internal struct critical_section { }
    internal struct mutex { }
    internal struct slot_base { }
    internal struct tg { }
    internal struct tj { }
    internal struct vm { }
    internal struct signal_combiner { }
}

namespace boost.signals2.detail
{
    internal struct connection_body_base { }
    internal struct foreign_void_shared_ptr { }
    internal struct foreign_void_weak_ptr { }
    /// <summary>
    /// members_type is nested, so auto_buffer_shared_ptr.members_type and
    /// auto_buffer_shared_variant.members_type are two different types, even though each is written
    /// members_type inside its own outer struct.
    /// </summary>
    internal struct auto_buffer_shared_ptr
    {
        internal struct members_type { }
    }
    internal struct tracked_objects_visitor { }
    /// <summary>
    /// signal_impl_uv and signal_impl_uw each nest their own invocation_state. boost.detail also
    /// has sp_counted_impl_invocation_state_uv and _uw, which are further separate types, so
    /// pointers among all four convert only by explicit casts.
    /// </summary>
    internal struct signal_impl_uv
    {
        internal struct invocation_state { }
    }
    internal struct signal_impl_uw
    {
        internal struct invocation_state { }
    }
    internal struct garbage_collecting_lock { }
    internal struct grouped_list_vl { }
    internal struct connection_body_vn { }
    internal struct grouped_list_vr { }
    internal struct connection_body_vu { }
    internal struct auto_buffer_shared_variant
    {
        internal struct members_type { }
    }
    internal struct group_key_less { }
}

namespace boost.typeindex
{
    internal struct stl_type_index { }
}
