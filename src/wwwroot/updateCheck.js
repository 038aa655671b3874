// Shows the bar when an updated service worker is waiting; its button activates that worker and reloads.
export function watch(barId, message, action) {
    navigator.serviceWorker?.ready.then(registration => {
        const show = worker => {
            const bar = document.getElementById(barId);
            bar.textContent = message + ' ';
            const button = document.createElement('button');
            button.textContent = action;
            button.onclick = () => {
                navigator.serviceWorker.addEventListener('controllerchange', () => location.reload());
                worker.postMessage({ type: 'SKIP_WAITING' });
            };
            bar.appendChild(button);
            bar.style.display = 'block';
        };
        const track = worker => worker.addEventListener('statechange', () => {
            if (worker.state === 'installed') show(worker);
        });

        if (registration.waiting) show(registration.waiting);
        if (registration.installing) track(registration.installing);
        registration.addEventListener('updatefound', () => track(registration.installing));
    });
}
