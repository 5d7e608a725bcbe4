// Stand-in for the product's server: the program that ServerService runs and the Socket.IO
// server that TaskTrayApp's ServerConnector talks to. It listens on 127.0.0.1 on the port in
// PORT. A person changes its state with `curl 127.0.0.1:PORT/state?type=N` (N one of 0, 1, 10,
// 20, 30) and raises UnsupportedRip with `curl 127.0.0.1:PORT/rip`. It exits, telling every
// client, when its input brings "exit" or ends, or on SIGINT.
const http = require('http');
const { Server } = require('socket.io');

const states = [0, 1, 10, 20, 30];
let state = 1;

const server = http.createServer((req, res) => {
    const url = new URL(req.url, 'http://localhost');
    if (url.pathname === '/state' && states.includes(Number(url.searchParams.get('type')))) {
        state = Number(url.searchParams.get('type'));
        io.emit('ServerStateChanged', { type: state });
    } else if (url.pathname === '/rip') {
        io.emit('UnsupportedRip');
    } else {
        res.writeHead(404);
    }
    res.end(JSON.stringify({ type: state }));
});
const io = new Server(server, { allowEIO3: true });
io.on('connection', (socket) => socket.emit('ServerConnected', { type: state }));

let exiting = false;
function exit() {
    if (exiting) return;
    exiting = true;
    io.emit('ServerExited');
    // Gives the message time to reach the clients before the process ends.
    setTimeout(() => process.exit(0), 300);
}

let input = '';
process.stdin.on('data', (data) => {
    input += data;
    if (input.includes('exit')) exit();
});
process.stdin.on('end', exit);
process.on('SIGINT', exit);

server.listen(Number(process.env.PORT), '127.0.0.1', () => console.log(`listening on ${process.env.PORT}`));
