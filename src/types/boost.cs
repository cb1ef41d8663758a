// The types that the first commit names and no file declares (shared/design.md: no fields, except values passed by value).
namespace boost
{
    internal struct agu { }
    internal struct bjg { }
    internal struct bjm { }
    internal struct bjn { }
    internal struct bjo { }
    internal struct bjp { }
    internal struct bjy { }
    internal struct bjz { }
    internal struct bkb { }
    internal struct bkd { }
    internal struct bmi { }
    internal struct bmo { }
    internal struct bmp { }
    internal struct byv { }
    internal struct byw { }
    internal struct byx { }
    internal struct qh
    {
        internal struct has_fallback_type_ { }
    }
    internal struct qi
    {
        internal struct has_fallback_type_ { }
    }
    internal struct qv { }
    internal struct qw { }
    internal struct qy { }
    internal struct ra { }
    internal struct rd { }
    internal struct rh { }
    internal struct ri { }
    internal struct uz { }
    internal struct vb { }
    internal struct vf { }
    internal struct vh { }
    internal struct vp { }
    internal struct wa { }
    internal struct wb { }
    internal struct wd { }
    internal struct we { }
    internal struct wh { }
    internal struct wk { }
    internal struct wr { }
    internal struct wv { }
    internal struct xa { }
    internal struct yd { }
    internal struct ye { }
    internal struct yh { }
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
    internal struct bml { }
}

namespace boost.algorithm.detail
{
    internal struct bka { }
    internal struct bmb { }
    internal struct bmn { }
    internal struct bvp { }
    internal struct bvq { }
}

namespace boost.detail
{
    internal struct aab { }
    internal struct aac { }
    internal struct aad { }
    internal struct aae { }
    internal struct aag { }
    internal struct aah { }
    internal struct aai { }
    internal struct aaj { }
    internal struct aao { }
    internal struct aap { }
    internal struct aaq { }
    internal struct aar { }
    internal struct aas { }
    internal struct bmu { }
    internal struct bmv { }
    internal struct shared_count { }
    internal struct zr { }
    internal struct zs { }
    internal struct zw { }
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
    internal struct yx { }
    internal struct yy { }
    internal struct zm { }
    internal struct zn { }
    internal struct zz { }
}

namespace boost.iterators
{
    internal struct bmm { }
}

namespace boost.mpl
{
    internal struct aed { }
    internal struct pu { }
    internal struct qj { }
    internal struct zl { }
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
    internal struct vs { }
}

namespace boost.signals2.detail
{
    internal struct connection_body_base { }
    internal struct foreign_void_shared_ptr { }
    internal struct foreign_void_weak_ptr { }
    internal struct tl
    {
        internal struct members_type { }
    }
    internal struct tracked_objects_visitor { }
    internal struct uv
    {
        internal struct invocation_state { }
    }
    internal struct uw
    {
        internal struct invocation_state { }
    }
    internal struct vg { }
    internal struct vl { }
    internal struct vn { }
    internal struct vr { }
    internal struct vu { }
    internal struct wn
    {
        internal struct members_type { }
    }
    internal struct yg { }
}

namespace boost.typeindex
{
    internal struct stl_type_index { }
}
