namespace CaldaRen.DelegateTypes {
}
