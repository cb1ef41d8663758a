// The types that the first commit names and no file declares (shared/design.md: no fields, except values passed by value).
namespace std
{
    internal struct _Any_tag { }
    internal struct _Atomic_uint { }
    internal struct _General_ptr_iterator_tag { }
    internal struct _Nil { }
    internal struct aaa { }
    internal struct aax { }
    internal struct acu { }
    internal struct acv { }
    internal struct aee { }
    internal struct aey { }
    internal struct agt { }
    internal struct ahj { }
    internal struct bjb { }
    internal struct bjc { }
    internal struct bki { }
    internal struct bkj { }
    internal struct bkk { }
    internal struct bkl { }
    internal struct bko { }
    internal struct bkq { }
    internal struct bkr { }
    internal struct bks { }
    internal struct bla { }
    internal struct blb { }
    internal struct blc { }
    internal struct blf { }
    internal struct blg { }
    internal struct blh { }
    internal struct blu { }
    internal struct blx { }
    internal struct bmr { }
    internal struct bmx { }
    internal struct bo { private int pointer; }
    internal struct boc { }
    internal struct bq { private int pointer; }
    internal struct br { }
    internal struct bv { }
    internal struct bvs { private int pointer; }
    internal struct bvt { }
    internal struct bvu { }
    internal struct bvv { }
    internal struct bvz { }
    internal struct bwb { }
    internal struct bwf { }
    internal struct bwg { }
    internal struct bwh { }
    internal struct bwi { }
    internal struct bwj { }
    internal struct bwk { }
    internal struct bwl { }
    internal struct bwm { }
    internal struct bwn { }
    internal struct bwv { }
    internal struct bww { }
    internal struct bwy { }
    internal struct bwz { }
    internal struct bxa { }
    internal struct bxb { }
    internal struct bxd { }
    internal struct bxf { }
    internal struct bxg { }
    internal struct bxj { }
    internal struct bxm { }
    internal struct bxo { }
    internal struct bxu { }
    internal struct bxw { }
    internal struct bxy { }
    internal struct bya { }
    internal struct byb { }
    internal struct byc { }
    internal struct byd { }
    internal struct byf { }
    internal struct byg { }
    internal struct byh { }
    internal struct byl { }
    internal struct byo { }
    internal struct byp { }
    internal struct dl { }
    internal struct forward_iterator_tag { }
    internal struct input_iterator_tag { }
    internal struct ja { }
    internal struct kp { }
    internal struct kq { }
    internal enum memory_order { memory_order_relaxed, memory_order_consume, memory_order_acquire, memory_order_release, memory_order_acq_rel, memory_order_seq_cst }
    internal struct pg { }
    internal struct pi { }
    internal struct pj { }
    internal struct pk { }
    internal struct po { }
    internal struct pp { }
    internal struct pq { }
    internal struct pt { }
    internal struct pw { }
    internal struct pz { }
    internal struct qe { }
    internal struct qn { }
    internal struct qx { }
    internal struct rk { }
    internal struct rq { }
    internal struct sb { }
    internal struct sc { }
    internal struct ta { }
    internal struct tf { }
    internal struct th { }
    internal struct ux { }
    internal struct uy { }
    internal struct vw { }
    internal struct vx { }
    internal struct vy { }
    internal struct vz { }
    internal struct wf { }
    internal struct wl { }
    internal struct wm { }
    internal struct ws { }
    internal struct wu { }
    internal struct ww { }
    internal struct wz { }
    internal struct xb { }
    internal struct xe { }
    internal struct xi { }
    internal struct xk { }
    internal struct xm { }
    internal struct xn { }
    internal struct xp { }
    internal struct xq { }
    internal struct zh { }
    internal struct zj { }
    internal struct zk { }
    internal struct zp { }
    internal struct wy { }
    internal struct ahl { }
    internal struct aat { }
    internal struct agz { }
    internal struct ahg { }
    internal struct ahm { }
    internal struct aho { }
    internal struct ahq { }
    internal struct ahr { }
    internal struct ahs { }
    internal struct aht { }
    internal struct ahv { }
    internal struct ahx { }
    internal struct bw { }
    internal struct _Iterator_base12 { }
}

namespace std.acw
{
    internal struct _Bxty { }
}

namespace std.mv
{
    internal struct _Bxty { }
}
