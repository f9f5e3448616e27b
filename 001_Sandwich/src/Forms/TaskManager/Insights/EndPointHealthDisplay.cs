/*
 * Holds one endpoint's ping health figures for display and raises PropertyChanged only when a
 * property is set to a different value, so bound views refresh on real changes alone. The
 * constructor copies every figure from an EndPointHealth object through the setters; no handler
 * can be attached yet, so those assignments notify nobody.
 */
using System.Net.NetworkInformation;
using System.ComponentModel;

namespace Sandwich.Forms.TaskManager.Insights {
    public class EndPointHealthDisplay : INotifyPropertyChanged {
        private string _endPoint;
        private IPStatus _lastStatus;
        /// <summary>
        /// Null here means no figure is available; the lifted != in the setters treats null and
        /// null as equal.
        /// </summary>
        private decimal? _lastRoundTripTime;
        private decimal? _avgRoundTripTime;
        private decimal? _jitter;
        private decimal? _packetLoss;
        private decimal? _worstRoundTrip;

        public string EndPoint {
            get => _endPoint;
            set {
                // String inequality compares by content, so assigning equal text raises no event.
                if (_endPoint != value) {
                    _endPoint = value;
                    OnPropertyChanged(nameof(EndPoint));
                }
            }
        }
        public IPStatus LastStatus {
            get => _lastStatus;
            set {
                if (_lastStatus != value) {
                    _lastStatus = value;
                    OnPropertyChanged(nameof(LastStatus));
                }
            }
        }
        public decimal? LastRoundTripTime {
            get => _lastRoundTripTime;
            set {
                // Going from null to 12.5 counts as a change and notifies, while 12.5 to 12.5 does
                // not.
                if (_lastRoundTripTime != value) {
                    _lastRoundTripTime = value;
                    OnPropertyChanged(nameof(LastRoundTripTime));
                }
            }
        }
        public decimal? AvgRoundTripTime {
            get => _avgRoundTripTime;
            set {
                if (_avgRoundTripTime != value) {
                    _avgRoundTripTime = value;
                    OnPropertyChanged(nameof(AvgRoundTripTime));
                }
            }
        }
        public decimal? Jitter {
            get => _jitter;
            set {
                if (_jitter != value) {
                    _jitter = value;
                    OnPropertyChanged(nameof(Jitter));
                }
            }
        }
        public decimal? PacketLoss {
            get => _packetLoss;
            set {
                if (_packetLoss != value) {
                    _packetLoss = value;
                    OnPropertyChanged(nameof(PacketLoss));
                }
            }
        }
        public decimal? WorstRoundTrip {
            get => _worstRoundTrip;
            set {
                if (_worstRoundTrip != value) {
                    _worstRoundTrip = value;
                    OnPropertyChanged(nameof(WorstRoundTrip));
                }
            }
        }
        /// <summary>
        /// Stays null until a view subscribes.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Passing null throws a NullReferenceException on the first property read.
        /// </summary>
        public EndPointHealthDisplay(MITEVEX.Models.DTO.System.EndPointHealth endPointHealth) {
            EndPoint = endPointHealth.EndPoint;
            PacketLoss = endPointHealth.PacketLoss;
            LastStatus = endPointHealth.LastStatus;
            AvgRoundTripTime = endPointHealth.AvgRoundTripTime;
            Jitter = endPointHealth.Jitter;
            LastRoundTripTime = endPointHealth.LastRoundTripTime;
            // The source's WorstRoundTripTime feeds the differently named WorstRoundTrip.
            WorstRoundTrip = endPointHealth.WorstRoundTripTime;
        }

        protected virtual void OnPropertyChanged(string propertyName) {
            // With no subscribers nothing runs; otherwise handlers run synchronously on the thread
            // that called the setter.
            PropertyChanged?.Invoke(this, new(propertyName));
        }
    }
}
