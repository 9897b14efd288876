// Power-up timers; the value indexes UITimerNotificationView.Icons, which must keep this order.
public enum TimerType
{
	Shield,
	MegaAlrator,
	SuperVitaminas,
	FloatingAlrator,
	SamuraiSword,
	Magnet
}
